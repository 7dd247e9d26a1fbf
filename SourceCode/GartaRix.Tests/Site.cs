using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using GartaRix.Authorization.Users;
using GartaRix.EF;
using GartaRix.TrainingCamp;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// Binds the Site fixture to every class marked with the Site collection, which makes them
    /// share one instance.
    /// </summary>
    [CollectionDefinition("Site")]
    public class SiteCollection : ICollectionFixture<Site>
    {
    }

    /// <summary>
    /// 迁移后的测试库上运行的网站：网站目录复制到临时目录，连接测试库，并启动 MQTT 服务器、推演引擎替身和网站
    /// </summary>
    public class Site : MigratedDatabase, IDisposable
    {
        /// <summary>
        /// Every started process, kept so Dispose can stop them, including after a failed start.
        /// </summary>
        private readonly List<Process> _processes = new List<Process>();

        public Site()
        {
            // A unique temp directory for each run keeps separate copies apart.
            Root = Path.Combine(Path.GetTempPath(), "gartarix-site-" + Guid.NewGuid().ToString("N"));
            Copy(Path.Combine(SourceCode, "GartaRix.Web"), Root);
            BrokerPort = FreePort();
            var enginePort = FreePort();
            var webPort = FreePort();
            var config = Path.Combine(Root, "Web.config");
            // Plain text replacement in Web.config: the database path becomes the test database
            // file, and the quoted 1883 port becomes the chosen broker port.
            File.WriteAllText(config, File.ReadAllText(config).Replace("App_Data/GartaRix.db", DatabaseFile).Replace("\"1883\"", "\"" + BrokerPort + "\""));
            // The engine address is a database setting, so it is written into the database rather
            // than the config.
            Db(c => c.Settings.Single(s => s.Name == "WEENGINEIP").Value = "http://127.0.0.1:" + enginePort);
            Db(c =>
            {
                // Camp states used by the tests: RUN is 3, WAIT 2 and DONE 9; DONE also gets one
                // finished group.
                c.CampInfos.Add(new CampInfo { Id = "RUN", Name = "运行营", CampState = 3, PackageNo = "P-RUN" });
                c.CampInfos.Add(new CampInfo { Id = "WAIT", Name = "待运行营", CampState = 2 });
                c.CampInfos.Add(new CampInfo { Id = "DONE", Name = "结束营", CampState = 9 });
                c.CampGroupInfos.Add(new CampGroupInfo { Id = "DONE-G", CampNo = "DONE", GroupName = "结束组", CampGroupState = 9 });
            });

            // The broker starts first and is polled until it accepts connections, while the other
            // two processes are awaited by their ready text.
            try
            {
                Start("mosquitto", "-p " + BrokerPort, null);
                Start("mono", Bin("EngineStandIn.exe") + " " + enginePort + " 127.0.0.1 " + BrokerPort, "listening");
                Start("mono", Bin("WebHost.exe") + " \"" + Root + "\" " + webPort, "Listening");
            }
            catch
            {
                // Kills whatever already started and removes the copy, then lets the exception
                // reach xUnit.
                Dispose();
                throw;
            }
            Url = "http://127.0.0.1:" + webPort;
        }

        public string Root { get; }

        public string Url { get; }

        public int BrokerPort { get; }

        public static string Bin(string file) => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, file);

        /// <summary>
        /// Runs one change on a new context and saves it, so the change is stored before the
        /// caller's next request to the site.
        /// </summary>
        public static void Db(Action<GartaRixDbContext> action)
        {
            using (var context = new GartaRixDbContext())
            {
                action(context);
                context.SaveChanges();
            }
        }

        /// <summary>租户 Iwb 的新用户（默认密码），并直接授予权限</summary>
        public static void AddUser(string userName, int userType, int accountType, params string[] permissions)
        {
            // The user is saved first so its generated Id exists for the permission rows'
            // MasterValue; the outer Db call then saves those rows.
            Db(c =>
            {
                var user = User.CreateTenantAdminUser(1);
                user.UserName = userName;
                user.UserType = userType;
                user.AccountType = accountType;
                c.Users.Add(user);
                c.SaveChanges();
                foreach (var permission in permissions)
                {
                    c.Permissions.Add(new CalrivexZero.Authorization.Base.Permissions.PermissionSetting { Name = permission, TenantId = 1, IsGranted = true, Master = 1, MasterValue = user.Id + "" });
                }
            });
        }

        public Browser Browser() => new Browser(Url);

        public Browser SignIn(string userName, string tenancyName = "Iwb")
        {
            var browser = Browser();
            // Sign-in counts as successful only when the site answers 302 Found; the form values
            // are not URL-encoded.
            var response = browser.Post("/Account/Login", "tenancyName=" + tenancyName + "&userName=" + userName + "&password=" + User.DefaultPassword);
            Assert.Equal(HttpStatusCode.Found, response.Status);
            return browser;
        }

        /// <summary>
        /// A null readyText means the broker's port is polled for up to ten seconds instead of
        /// waiting for a ready line.
        /// </summary>
        private void Start(string program, string arguments, string readyText)
        {
            var process = Process.Start(new ProcessStartInfo(program, arguments) { UseShellExecute = false, RedirectStandardOutput = true, RedirectStandardError = true });
            _processes.Add(process);
            // Stderr is drained on a background thread so the child does not block on a full pipe.
            new System.Threading.Thread(() => process.StandardError.ReadToEnd()) { IsBackground = true }.Start();
            if (readyText == null)
            {
                new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
                var deadline = DateTime.Now.AddSeconds(10);
                while (!CanConnect(BrokerPort) && DateTime.Now < deadline)
                {
                    System.Threading.Thread.Sleep(100);
                }
                return;
            }
            string line;
            // Reads output until a line contains readyText; if the stream ends first, the loop
            // also stops and startup continues.
            while ((line = process.StandardOutput.ReadLine()) != null && !line.Contains(readyText))
            {
            }
            // The rest of stdout is drained in the background, as it is for the broker.
            new System.Threading.Thread(() => process.StandardOutput.ReadToEnd()) { IsBackground = true }.Start();
        }

        private static bool CanConnect(int port)
        {
            try
            {
                using (new TcpClient("127.0.0.1", port))
                {
                    return true;
                }
            }
            catch (SocketException)
            {
                return false;
            }
        }

        private static int FreePort()
        {
            // Port 0 lets the OS pick an unused loopback port; the listener is stopped so the
            // child process can bind that port.
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            var port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        private static void Copy(string from, string to)
        {
            // Skips any path containing App_Data, Download or obj anywhere in it. Directories are
            // created before files are copied, and paths are mapped by replacing the source root
            // string.
            foreach (var directory in Directory.GetDirectories(from, "*", SearchOption.AllDirectories).Where(d => !d.Contains("App_Data") && !d.Contains("Download") && !d.Contains("obj")))
            {
                Directory.CreateDirectory(directory.Replace(from, to));
            }
            foreach (var file in Directory.GetFiles(from, "*", SearchOption.AllDirectories).Where(f => !f.Contains("App_Data") && !f.Contains("Download") && !f.Contains("obj")))
            {
                File.Copy(file, file.Replace(from, to));
            }
        }

        public void Dispose()
        {
            // Only processes that have not exited are killed, and the copied directory is then
            // removed recursively.
            foreach (var process in _processes.Where(p => !p.HasExited))
            {
                process.Kill();
            }
            Directory.Delete(Root, true);
        }
    }

    /// <summary>带 Cookie 的 HTTP 客户端，不跟随跳转</summary>
    public class Browser
    {
        private readonly HttpClient _client;

        public Browser(string url)
        {
            // AllowAutoRedirect is off so tests can assert on a 302's Location, and the cookie
            // container carries the login session between requests.
            _client = new HttpClient(new HttpClientHandler { CookieContainer = new CookieContainer(), AllowAutoRedirect = false }) { BaseAddress = new Uri(url) };
        }

        public Page Get(string path) => Send(new HttpRequestMessage(HttpMethod.Get, path));

        public Page Post(string path, string form) => Post(path, new StringContent(form, System.Text.Encoding.UTF8, "application/x-www-form-urlencoded"));

        public Page Post(string path, HttpContent content) => Send(new HttpRequestMessage(HttpMethod.Post, path) { Content = content });

        private Page Send(HttpRequestMessage request)
        {
            // Blocks on the async calls and reads the whole body as bytes, so binary replies such
            // as audio can be checked.
            var response = _client.SendAsync(request).Result;
            return new Page
            {
                Status = response.StatusCode,
                Location = response.Headers.Location?.OriginalString,
                Bytes = response.Content.ReadAsByteArrayAsync().Result
            };
        }
    }

    public class Page
    {
        public HttpStatusCode Status { get; set; }

        public string Location { get; set; }

        public byte[] Bytes { get; set; }

        /// <summary>
        /// Decodes the body as UTF-8 on every access.
        /// </summary>
        public string Text => System.Text.Encoding.UTF8.GetString(Bytes);
    }
}
