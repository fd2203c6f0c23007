/*
 * Holds the helper that finds a free loopback port for SmsApiTests, plus tests of WebRequestProc
 * that need no server or only an unreachable one. They fix the user sign against a known value,
 * check how a semicolon-separated key=value answer is searched, and check what the two post calls
 * return when nothing answers. The assembly attribute makes all test classes run one at a time,
 * because each one rewrites the shared ApiUrl setting.
 */
using System.Net;
using System.Net.Sockets;
using System.Text;
using Xunit;

// WebRequestProc reads the one server address in Settings: the tests take turns with it
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace lorlano
{
    public class WebRequestProcTests
    {
        internal static int FreePort()
        {
            // Port 0 lets the system pick a free port. Stopping the probe releases that port so
            // the caller can bind the SMS server or leave it unused.
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        [Fact]
        public void UserSignIsSha1OfTimeAndSha1OfPassword()
        {
            // A fixed expected hash means any change to the order or encoding of time and password
            // fails here, not only against a server.
            Assert.Equal("71cbaa232599a8f922765cfd364c6697b41a0fe3", new WebRequestProc().getUserSign("비밀번호1", "20261210120000"));
        }

        [Fact]
        public void WebResultParseDataFindsTheKeysValue()
        {
            // A missing key and a key with an empty value both give string.Empty, so a caller
            // can't tell the two apart from the result.
            string result = ";cd=0;msg=ok;pt=95";
            Assert.Equal("ok", WebRequestProc.WebResultParseData(result, "msg"));
            Assert.Equal("95", WebRequestProc.WebResultParseData(result, "pt"));
            Assert.Equal(string.Empty, WebRequestProc.WebResultParseData(result, "uid"));
            Assert.Equal(string.Empty, WebRequestProc.WebResultParseData(";cd=;msg=ok", "cd"));
        }

        [Fact]
        public void UnreachableServerGivesTheErrorTextAndNoTable()
        {
            // The port was just freed and nothing listens on it, so the connection is refused. The
            // string call returns text naming WebException instead of throwing, and the table call
            // returns null.
            Properties.Settings.Default["ApiUrl"] = "http://127.0.0.1:" + FreePort() + "/api/";
            WebRequestProc proc = new WebRequestProc();

            Assert.Contains("WebException", proc.GetWebPostResultSt("login.php", "&uid=a", Encoding.UTF8, Encoding.UTF8));
            Assert.Null(proc.GetWebPostResultDt("rpt_sent1.php", "&uid=a", Encoding.UTF8, Encoding.UTF8));
        }
    }
}
