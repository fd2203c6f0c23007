/*
 * Drives WebRequestProc against an in-process SmsApiServer, the same way the windows call the SMS
 * API. xUnit builds a new instance for each test, so each test gets its own server loaded from
 * accounts.json, started on a free loopback port, and closed in Dispose. Because the server keeps
 * its history in memory, every test starts from the account's charged balance. Requests go through
 * Call, which parses a JSON object, or Table, which returns a DataTable, and both are signed by
 * Sign with uid, usign and ctime.
 */
using System;
using System.Data;
using System.IO;
using System.Linq;
using System.Text;
using Newtonsoft.Json.Linq;
using SmsApi;
using Xunit;

namespace lorlano
{
    // The windows' calls to the SMS API, made through WebRequestProc against the stand-in
    public class SmsApiTests : IDisposable
    {
        /// <summary>
        /// A new server per test keeps sends from one test out of the balances and reports of
        /// another.
        /// </summary>
        private readonly SmsApiServer server = new SmsApiServer(Path.Combine(AppContext.BaseDirectory, "accounts.json"));
        private readonly WebRequestProc webRequestProc = new WebRequestProc();
        private readonly string today = DateTime.Now.ToString("yyyyMMdd");

        public SmsApiTests()
        {
            string url = "http://127.0.0.1:" + WebRequestProcTests.FreePort() + "/api/";
            server.Start(url);
            // This setting is shared by the whole process, which is why test parallelization is
            // turned off in WebRequestProcTests.cs.
            Properties.Settings.Default["ApiUrl"] = url;
        }

        public void Dispose()
        {
            server.Dispose();
        }

        private string Sign(string id, string pwd)
        {
            string ctime = DateTime.Now.ToString("yyyyMMddHHmmss");
            // The server accepts usign only if it equals SHA-1 of ctime followed by SHA-1 of the
            // password. A fresh ctime is used for each call, and the string starts with & because
            // the parameters are appended after it.
            return string.Format("&uid={0}&usign={1}&ctime={2}", id, webRequestProc.getUserSign(pwd, ctime), ctime);
        }

        private JObject Call(string method, string parameters, string id = "lorlano", string pwd = "sms1234")
        {
            return JObject.Parse(webRequestProc.GetWebPostResultSt(method, Sign(id, pwd) + parameters, Encoding.UTF8, Encoding.UTF8));
        }

        private DataTable Table(string method, string parameters)
        {
            return webRequestProc.GetWebPostResultDt(method, Sign("lorlano", "sms1234") + parameters, Encoding.UTF8, Encoding.UTF8);
        }

        // MainWindow 처럼 메시지는 URL 인코딩
        private const string Message = "안녕하세요 & 1+1=2, 100%";

        private void Send(string method, string phone)
        {
            // Message contains &, = and +, which would split or change form fields if sent raw.
            // EscapeDataString turns them into %XX, and the server URL-decodes them back.
            // DetailOfARowListsItsReceivers checks that the text returns unchanged.
            Call(method, string.Format("&senddate=&phone={0}&callback=0215000000&title=제목테스트&msg={1}&appcode=060", phone, Uri.EscapeDataString(Message)));
        }

        private int Balance()
        {
            return (int)Call("get_cur_point.php", "")["pt"];
        }

        [Fact]
        public void LoginChecksThePassword()
        {
            Assert.Equal("0", Call("login.php", "").GetValue("cd").ToString());

            JObject refused = Call("login.php", "", "lorlano", "wrong");
            Assert.NotEqual("0", refused.GetValue("cd").ToString());
            Assert.NotEmpty(refused.GetValue("msg").ToString());
        }

        [Fact]
        public void SenderNumbersAreTheAccountsOwn()
        {
            JArray table = (JArray)Call("cert_tels.php", "")["table"];
            Assert.Equal(new[] { "0215000000", "01012345678" }, table.Select(row => (string)row["telno"]));

            // The newuser account has no sender numbers, so the server answers {}, a JObject with
            // no properties.
            Assert.Empty(Call("cert_tels.php", "", "newuser", "new1234"));
        }

        [Fact]
        public void SendingTakesOneForSmsAndThreeForMms()
        {
            // Each send costs the balance: 100, then 99 after one SMS at -1, then 96 after one LMS
            // at -3.
            Assert.Equal(100, Balance());
            Send("sms_send.php", "01011112222");
            Assert.Equal(99, Balance());
            Send("lms_send.php", "01011112222");
            Assert.Equal(96, Balance());
        }

        [Fact]
        public void HistoryOfTodayShowsCarryOverSendsAndUse()
        {
            Send("sms_send.php", "01011112222");
            // "abc" fails the phone pattern, so it is recorded with code 1, 실패 and a cost of 0.
            Send("sms_send.php", "abc");

            // get_pre_point only sums entries dated before pre_date, so today's sends are left out
            // and the charge entry alone gives 100.
            Assert.Equal(100, (int)Call("get_pre_point.php", "&pre_date=" + today)["pt"]);

            DataTable sent = Table("rpt_sent1.php", string.Format("&date_fr={0}&date_to={0}", today));
            // Rows are grouped by day, code, type and status, and the groups keep the order of the
            // sends, so the success row comes first.
            Assert.Equal(new[] { "0 성공 S", "1 실패 S" }, sent.Rows.Cast<DataRow>().Select(row => row["RSLT_VAL"] + " " + row["sendstat"] + " " + row["S"]));
            Assert.Equal(today, sent.Rows[0]["dealdate"]);

            DataTable charge = Table("rpt_charge1.php", "&pre_date=" + today);
            // Entries that cost nothing, such as the failed send, are dropped. So are entries
            // dated before today, which leaves one 사용 row whose cnt is |-1| = 1.
            Assert.Single(charge.Rows);
            Assert.Equal("사용", charge.Rows[0]["type"]);
            Assert.Equal(1L, charge.Rows[0]["cnt"]);
        }

        [Fact]
        public void DetailOfARowListsItsReceivers()
        {
            Send("lms_send.php", "01011112222");
            Send("lms_send.php", "01033334444");

            // Both LMS sends succeed today, so they fall into a single group. Row 0 holds the day,
            // code and type that rpt_sent3 needs to list their receivers.
            DataRow row = Table("rpt_sent1.php", string.Format("&date_fr={0}&date_to={0}", today)).Rows[0];
            DataTable detail = Table("rpt_sent3.php", string.Format("&date_to={0}&ty_code={1}&msg_type={2}", row["dealdate"], row["RSLT_VAL"], row["S"]));

            Assert.Equal(new[] { "01011112222", "01033334444" }, detail.Rows.Cast<DataRow>().Select(r => r["RCV_PHN_ID"].ToString()));
            Assert.Equal(Message, detail.Rows[0]["MSG"]);
        }
    }
}
