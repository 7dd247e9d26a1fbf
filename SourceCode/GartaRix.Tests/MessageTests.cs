/*
 * Checks two things: that message-monitor requests publish to the MQTT broker, and that
 * ChallengeResult sets up an external-login challenge. The first test works against the running
 * site from the shared Site fixture. It starts a command-line subscriber before the site
 * publishes, then reads the received lines in publish order. The second test drives
 * ChallengeResult on a hand-built HttpContext and does not use the site.
 */
using System.Diagnostics;
using System.IO;
using System.Web;
using System.Web.Mvc;
using GartaRix.Controllers.Results;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// 消息监控（MQTT、推演引擎）和外部登录
    /// </summary>
    [Collection("Site")]
    public class MessageTests
    {
        private readonly Site _site;

        public MessageTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void MsgMonitor_messages_reach_a_subscriber()
        {
            // The subscriber exits after 4 messages (-C 4) or 30 seconds (-W 30), so ReadToEnd
            // below returns the four lines matched against received[0] to received[3].
            var subscriber = Process.Start(new ProcessStartInfo("mosquitto_sub", "-h 127.0.0.1 -p " + _site.BrokerPort + " -t GartaRix -C 4 -W 30")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true
            });
            // Gives the subscriber time to connect and subscribe, since it would not receive
            // messages published before that.
            System.Threading.Thread.Sleep(1000);
            var admin = _site.SignIn("admin");
            Assert.Equal("OK", admin.Get("/MsgMonitor/Send/1111").Text);
            Assert.Equal("OK", admin.Get("/MsgMonitor/EngineSend/2222").Text);
            Assert.Equal("OK", admin.Get("/MsgMonitor/Refresh/1").Text);
            Assert.Equal("OK", admin.Get("/MsgMonitor/Refresh/2").Text);
            // Send without an id is expected to publish a four-digit number, so received[2] is
            // matched by pattern instead of by exact text.
            Assert.Equal("OK", admin.Get("/MsgMonitor/Send").Text);
            Assert.Equal("OK", admin.Get("/MsgMonitor/EngineSend/3333").Text);
            Assert.Contains("消息监控", admin.Get("/MsgMonitor").Text);
            var received = subscriber.StandardOutput.ReadToEnd().Split('\n');
            Assert.Equal("APP发送测试消息：1111", received[0]);
            Assert.Equal("引擎发送测试消息：2222", received[1]);
            Assert.Matches("^APP发送测试消息：\\d{4}$", received[2]);
            Assert.Equal("引擎发送测试消息：3333", received[3]);
        }

        [Fact]
        public void ChallengeResult_issues_the_external_login_challenge()
        {
            // Runs once without and once with a user id, because XsrfId is expected among the
            // challenge properties only when an id is given.
            foreach (var userId in new[] { null, "42" })
            {
                var http = new HttpContextWrapper(new HttpContext(new HttpRequest("", "http://localhost/", ""), new HttpResponse(new StringWriter())));
                new ChallengeResult("QQ", "/Account/ExternalLoginCallback", userId).ExecuteResult(new ControllerContext { HttpContext = http });
                var challenge = http.GetOwinContext().Authentication.AuthenticationResponseChallenge;
                Assert.Equal(401, http.Response.StatusCode);
                Assert.Equal(new[] { "QQ" }, challenge.AuthenticationTypes);
                Assert.Equal("/Account/ExternalLoginCallback", challenge.Properties.RedirectUri);
                Assert.Equal(userId, challenge.Properties.Dictionary.TryGetValue("XsrfId", out var xsrf) ? xsrf : null);
            }
        }
    }
}
