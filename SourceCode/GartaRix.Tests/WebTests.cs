/*
 * Tests sign-in, the home and profile pages, the language and cache refresh actions, and the
 * layout's menus and buttons, all against the shared running site. The tests add users, function
 * records and permission rows through Site.Db and Site.AddUser, and these stay for the rest of the
 * collection. Many assertions match exact HTML with Contains or regular expressions, so they
 * depend on the markup the views produce.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.RegularExpressions;
using GartaRix.BaseInfo;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// 登录、首页、设置和布局
    /// </summary>
    [Collection("Site")]
    public class WebTests
    {
        private readonly Site _site;

        public WebTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void Sign_in_refuses_a_wrong_password_and_signs_out()
        {
            var browser = _site.Browser();
            // An anonymous request to the root redirects to login with the encoded return path.
            Assert.Equal("/Account/Login?ReturnUrl=%2F", browser.Get("/").Location);
            Assert.Contains("用户名或密码错误", browser.Post("/Account/Login", "tenancyName=Iwb&userName=admin&password=111").Text);
            // 种子用户的密码来自配置 DefaultPassword（测试的 App.config：333444）
            Assert.Equal("/", browser.Post("/Account/Login", "tenancyName=Iwb&userName=admin&password=333444").Location);
            Assert.Contains("(admin)", browser.Get("/").Text);
            // Logout answers 302, and afterward a protected page redirects to login again.
            Assert.Equal(HttpStatusCode.Found, browser.Get("/Account/Logout").Status);
            Assert.StartsWith("/Account/Login", browser.Get("/Home/UserProfile").Location);
        }

        [Fact]
        public void Home_pages_save_the_profile_and_the_avatar()
        {
            // The profile user is type 2 with account type 1 and no direct permissions.
            Site.AddUser("profile", 2, 1);
            // Places an old avatar file in the copied site, so the test can check that saving a
            // new avatar removes it.
            Directory.CreateDirectory(Path.Combine(_site.Root, "Download"));
            File.WriteAllText(Path.Combine(_site.Root, "Download", "old.png"), "old");
            Site.Db(c => c.Users.Single(u => u.UserName == "profile").ImagePath = "/Download/old.png");
            var browser = _site.SignIn("profile");
            foreach (var page in new[] { "/", "/Home/ChangePassword", "/Home/OpenApi" })
            {
                Assert.Equal(HttpStatusCode.OK, browser.Get(page).Status);
            }
            Assert.Contains("<dd class=\"user-name\">profile</dd>", browser.Get("/Home/UserProfile").Text);

            // Values are sent as typed, without URL encoding.
            browser.Post("/Home/UpdateUserProfile", "RealName=张三&EmailAddress=zs@test.cn&PhoneNumber=13800000000");
            var png = new MemoryStream();
            // A blank 20 by 10 PNG, sent in the Avatar field as a base64 data URL.
            new System.Drawing.Bitmap(20, 10).Save(png, System.Drawing.Imaging.ImageFormat.Png);
            var answer = browser.Post("/Home/UpdateAvatar", "Avatar=" + WebUtility.UrlEncode("data:image/png;base64," + Convert.ToBase64String(png.ToArray()))).Text;
            Site.Db(c =>
            {
                var user = c.Users.Single(u => u.UserName == "profile");
                Assert.Equal(new[] { "张三", "zs@test.cn", "13800000000" }, new[] { user.Name, user.EmailAddress, user.PhoneNumber });
                // The expected file name is the user id, then @@, then the user name and .png,
                // under the avatar folder.
                Assert.Equal("/Download/AttachFiles/UserAvatar/" + user.Id + "@@profile.png", user.ImagePath);
                Assert.Contains(user.ImagePath, answer);
                // ImagePath begins with a slash, so it is appended to Root as a string rather than
                // through Path.Combine.
                Assert.True(File.Exists(_site.Root + user.ImagePath));
            });
            Assert.False(File.Exists(Path.Combine(_site.Root, "Download", "old.png")));
        }

        [Fact]
        public void Setting_refreshes_the_language_and_the_caches()
        {
            var browser = _site.SignIn("admin");
            var file = Path.Combine(_site.Root, "Localization", "SourceFiles", "Calrivex-zh-Hans.xml");
            // Edits the copied language file on disk; the page keeps the old text until
            // LangRefresh reloads the file.
            File.WriteAllText(file, File.ReadAllText(file).Replace("没有权限进行此操作！", "刷新后的文字"));
            Assert.Contains("没有权限进行此操作！", browser.Get("/BaseSystem/SysTenants").Text);
            Assert.Contains("\"success\":true", browser.Get("/Setting/LangRefresh").Text);
            Assert.Contains("刷新后的文字", browser.Get("/BaseSystem/SysTenants").Text);

            Assert.DoesNotContain("缓存测试菜单", browser.Get("/").Text);
            // A menu row added directly to the database stays hidden until the permission cache is
            // refreshed.
            Site.Db(c => c.SysFunctions.Add(new SysFunction { FunctionNo = "CacheMg", ParentNo = "SystemMg", FunctionName = "缓存测试菜单", PermissionName = "Pages.SystemMg.CacheMg", FunctionType = 2, Url = "Home/Index", NeedAuth = false, Depth = 2 }));
            Assert.DoesNotContain("缓存测试菜单", browser.Get("/").Text);
            Assert.Contains("\"success\":true", browser.Get("/Setting/CacheRefresh/PermissionCache").Text);
            Assert.Contains("缓存测试菜单", browser.Get("/").Text);
            Assert.Contains("\"success\":true", browser.Get("/Setting/CacheRefresh").Text);
        }

        [Fact]
        public void Layout_marks_the_active_menu_up_to_the_root_and_shows_granted_buttons()
        {
            var page = _site.SignIn("admin").Get("/BaseSystem/SysUsers").Text;
            // Captures the labels of active list items; the expected pair means both the page and
            // its parent menu are marked.
            var active = Regex.Matches(page, "<li class=\"active\">\\s*<a href=\"[^\"]*\"><i class=\"[^\"]*\"></i> ([^<]*)</a>").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "系统信息维护", "用户信息管理" }, active);
            // Breadcrumb labels after the page-titles marker, from the root to the current page.
            var titles = Regex.Matches(page.Substring(page.IndexOf("page-titles")), "</i> ([^<]*)</li>").Cast<Match>().Select(m => m.Groups[1].Value);
            Assert.Equal(new[] { "后台管理系统", "系统信息维护", "用户信息管理" }, titles);
            Assert.Contains("> 添加用户</button>", page);
            Assert.Contains("> 重置密码</button>", page);
            Assert.DoesNotContain("> 查看页面</button>", page);
        }

        [Fact]
        public void Permissions_refuse_a_page_and_hide_admin_buttons()
        {
            // A button function under UserMg whose script is _Admin_btnOnly.
            Site.Db(c => c.SysFunctions.Add(new SysFunction { FunctionNo = "AdminOnly", ParentNo = "UserMg", FunctionName = "仅管理员", PermissionName = "Pages.SystemMg.UserMg.AdminOnly", FunctionType = 3, Script = "_Admin_btnOnly", Depth = 3 }));
            // Tester may open user management with its Create button and holds AdminOnly, but has
            // no grant for the roles page.
            Site.AddUser("tester", 2, 1, "Pages", "Pages.SystemMg", "Pages.SystemMg.UserMg", "Pages.SystemMg.UserMg.Create", "Pages.SystemMg.UserMg.AdminOnly");
            // AdminOnly is also granted directly to admin; the cache refresh below makes it show
            // on admin's page.
            Site.Db(c => c.Permissions.Add(new CalrivexZero.Authorization.Base.Permissions.PermissionSetting { Name = "Pages.SystemMg.UserMg.AdminOnly", TenantId = 1, IsGranted = true, Master = 1, MasterValue = c.Users.Single(u => u.UserName == "admin").Id + "" }));
            var admin = _site.SignIn("admin");
            admin.Get("/Setting/CacheRefresh");
            Assert.Contains("data-permission=\"Pages.SystemMg.UserMg.AdminOnly\"", admin.Get("/BaseSystem/SysUsers").Text);
            var tester = _site.SignIn("tester");
            Assert.Equal(HttpStatusCode.Forbidden, tester.Get("/BaseSystem/SysRoles").Status);
            var page = tester.Get("/BaseSystem/SysUsers").Text;
            Assert.Contains("> 添加用户</button>", page);
            Assert.DoesNotContain("> 修改用户</button>", page);
            // Even with a direct AdminOnly grant, tester's page must not name that permission,
            // while admin's page does.
            Assert.DoesNotContain("Pages.SystemMg.UserMg.AdminOnly", page);
        }
    }
}
