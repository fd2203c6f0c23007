// Stand-in for the SMS vendor's web API (login.php, cert_tels.php, get_cur_point.php, ...), which
// can't be reached from here. Written from what lorlano's windows send and read: a form-encoded
// POST in UTF-8, a JSON answer. Accounts come from accounts.json; what happens while it
// runs stays in memory. Nothing is delivered: a send is only recorded and paid for.
using System.Net;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using System.Text.RegularExpressions;

namespace SmsApi
{
    public record Account(string Id, string Pwd, int Pt, string Charged, string[] Telno);

    // 충전 또는 전송 한 건: Pt 는 잔여 건수의 증감
    public record Entry(string Uid, string Time, string Type, int Pt)
    {
        public string Phone { get; init; }
        public string Callback { get; init; }
        public string Msg { get; init; }
        public string S { get; init; }
        public string Code { get; init; }
        public string Stat { get; init; }
        public string Day => Time.Substring(0, 8);
    }

    public sealed class SmsApiServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly List<Account> accounts;
        private readonly List<Entry> entries = new List<Entry>();

        public SmsApiServer(string accountsFile)
        {
            accounts = JsonSerializer.Deserialize<List<Account>>(File.ReadAllText(accountsFile),
                new JsonSerializerOptions { PropertyNameCaseInsensitive = true });
            entries.AddRange(accounts.Select(a => new Entry(a.Id, a.Charged + "000000", "충전", a.Pt)));
        }

        public void Start(string prefix)
        {
            listener.Prefixes.Add(prefix);
            listener.Start();
            Task.Run(Serve);
        }

        public void Dispose()
        {
            listener.Close();
        }

        private async Task Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await listener.GetContextAsync();
                }
                catch (Exception) when (!listener.IsListening)
                {
                    return;
                }
                string body = new StreamReader(context.Request.InputStream, Encoding.UTF8).ReadToEnd();
                byte[] answer = Encoding.UTF8.GetBytes(JsonSerializer.Serialize(Answer(context.Request.Url.Segments.Last(), Parse(body))));
                context.Response.ContentType = "application/json; charset=utf-8";
                context.Response.OutputStream.Write(answer);
                context.Response.Close();
            }
        }

        // &uid=..&usign=.. : 값은 UTF-8 URL 인코딩 (msg) 또는 그대로의 텍스트
        private static Dictionary<string, string> Parse(string body)
        {
            return body.Split('&').Where(p => p.IndexOf('=') > 0).GroupBy(p => p.Substring(0, p.IndexOf('=')))
                .ToDictionary(g => g.Key, g => WebUtility.UrlDecode(g.Last().Substring(g.Key.Length + 1)));
        }

        private static string Sha1(string text)
        {
            return Convert.ToHexStringLower(SHA1.HashData(Encoding.UTF8.GetBytes(text)));
        }

        private object Answer(string method, Dictionary<string, string> form)
        {
            Account account = accounts.FirstOrDefault(a => a.Id == form.GetValueOrDefault("uid"));
            if (account == null)
            {
                return new { cd = "1", msg = "등록되지 않은 아이디입니다." };
            }
            if (form.GetValueOrDefault("usign") != Sha1(form.GetValueOrDefault("ctime") + Sha1(account.Pwd)))
            {
                return new { cd = "2", msg = "비밀번호가 일치하지 않습니다." };
            }
            List<Entry> mine = entries.Where(e => e.Uid == account.Id).ToList();
            List<Entry> sent = mine.Where(e => e.S != null).ToList();
            switch (method)
            {
                case "login.php":
                    return new { cd = "0" };
                case "cert_tels.php":
                    return account.Telno.Length == 0 ? new object() : new { table = account.Telno.Select(t => new { telno = t }) };
                case "get_cur_point.php":
                    return new { pt = mine.Sum(e => e.Pt) };
                case "get_pre_point.php":
                    return new { pt = mine.Where(e => string.CompareOrdinal(e.Day, form.GetValueOrDefault("pre_date")) < 0).Sum(e => e.Pt) };
                case "sms_send.php":
                case "lms_send.php":
                    return Send(account, form, method == "sms_send.php" ? "S" : "M");
                case "rpt_sent1.php":
                    return new
                    {
                        table = sent.Where(e => string.CompareOrdinal(e.Day, form.GetValueOrDefault("date_fr")) >= 0 && string.CompareOrdinal(e.Day, form.GetValueOrDefault("date_to")) <= 0)
                            .GroupBy(e => (e.Day, e.Code, e.S, e.Stat))
                            .Select(g => new { dealdate = g.Key.Day, RSLT_VAL = g.Key.Code, g.Key.S, sendstat = g.Key.Stat, bigo = (g.Key.S == "M" ? "MMS " : "SMS ") + g.Count() + "건" })
                    };
                case "rpt_charge1.php":
                    return new
                    {
                        table = mine.Where(e => e.Pt != 0 && string.CompareOrdinal(e.Day, form.GetValueOrDefault("pre_date")) >= 0)
                            .GroupBy(e => (e.Day, e.Type))
                            .Select(g => new { day = g.Key.Day.Substring(6, 2), type = g.Key.Type, cnt = Math.Abs(g.Sum(e => e.Pt)), bigo = g.Count() + "건" })
                    };
                case "rpt_sent3.php":
                    return new
                    {
                        table = sent.Where(e => e.Day == form.GetValueOrDefault("date_to") && e.Code == form.GetValueOrDefault("ty_code") && e.S == form.GetValueOrDefault("msg_type"))
                            .Select(e => new { RCV_PHN_ID = e.Phone, WRT_DTTM = e.Time, CALLBACK = e.Callback, MSG = e.Msg })
                    };
                default:
                    return new { cd = "9", msg = "지원하지 않는 요청입니다." };
            }
        }

        // 받는 사람 한 명에게 전송: 기록만 하고, 성공하면 단문 1건, 장문 3건을 차감
        private object Send(Account account, Dictionary<string, string> form, string msgType)
        {
            bool isPhone = Regex.IsMatch(form.GetValueOrDefault("phone", ""), @"^0\d{8,10}$");
            Entry entry = new Entry(account.Id, DateTime.Now.ToString("yyyyMMddHHmmss"), "사용", isPhone ? (msgType == "S" ? -1 : -3) : 0)
            {
                Phone = form.GetValueOrDefault("phone"),
                Callback = form.GetValueOrDefault("callback"),
                Msg = form.GetValueOrDefault("msg"),
                S = msgType,
                Code = isPhone ? "0" : "1",
                Stat = isPhone ? "성공" : "실패"
            };
            entries.Add(entry);
            return new { cd = entry.Code, msg = entry.Stat };
        }
    }
}
