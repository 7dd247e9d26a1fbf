/*
 * Tests the admin, base-information, help and phone question-and-answer pages through the shared
 * Site fixture. Site.Db seeds rows, SignIn returns a client for the named user, and that client's
 * Get or Post returns the status and text. Most assertions look for literal HTML fragments, so
 * changing markup or labels on these pages breaks them.
 */
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Text.RegularExpressions;
using GartaRix.Authorization.Roles;
using GartaRix.BaseInfo;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// 系统管理、基础信息、帮助和电话问答页面
    /// </summary>
    [Collection("Site")]
    public class AdminPagesTests
    {
        private readonly Site _site;

        public AdminPagesTests(Site site)
        {
            _site = site;
        }

        [Fact]
        public void Pages_show_their_lists_and_records()
        {
            // Sequence 2 is added before Sequence 1, so the order check at the end passes only if
            // the help page sorts by Sequence rather than by insertion.
            Site.Db(c =>
            {
                c.SysHelps.Add(new SysHelp { HelpTitle = "第二条帮助", Sequence = 2 });
                c.SysHelps.Add(new SysHelp { HelpTitle = "第一条帮助", Sequence = 1 });
            });
            var admin = _site.SignIn("admin");
            var expected = new[]
            {
                ("/BaseSystem/SysRoles", "<p class=\"account-type\">admin：系统用户</p>"), ("/BaseSystem/SysRoles", "<option value=\"0\">超级管理员</option>"),
                ("/BaseSystem/SysUsers", "<option value=\"System\">System</option>"), ("/BaseSystem/SysUsers", "<option value=\"true\">激活</option>"),
                ("/BaseSystem/SysStates", "系统字典信息管理"), ("/BaseSystem/SysSettings", "系统配置信息管理"), ("/BaseSystem/Notification", "系统通知"),
                ("/BaseSystem/SysFunctions", "<option value=\"3\">按钮</option>"), ("/BaseSystem/SysLogs", "<option value=\"系统用户\">系统用户</option>"),
                ("/BaseSystem/SysHelps", "<option value=\"0\">系统帮助</option>"), ("/BaseSystem/SysHelps", "<option value=\"SystemMg\" parent=\"HTSystem\">系统信息维护</option>"),
                ("/Basic/GroupRole", "演练角色组预案管理"), ("/Basic/Role", "演练角色管理"), ("/Basic/StudentHelp", "学员提示信息管理"),
                ("/Basic/PortraitRemark", "<option value=\"4\">成绩与不足信息</option>"), ("/Basic/PhoneQuestion", "<option value=\"3\">多选题</option>"),
                ("/Basic/PhoneQuestion", "<option value=\"2\">错误</option>"), ("/Basic/PhoneAnswer", "<option value=\"1\">正确</option>"),
                ("/PhoneQuestion/Index", "电话提问"), ("/PhoneAnswer/Index", "电话答案")
            };
            // Each path is fetched again for every fragment, so a page listed twice is requested
            // twice; a failing assertion shows the fragment it could not find.
            foreach (var (path, text) in expected)
            {
                Assert.Contains(text, admin.Get(path).Text);
            }
            var help = admin.Get("/Help/Index").Text;
            Assert.True(help.IndexOf("第一条帮助") < help.IndexOf("第二条帮助"));
        }

        [Fact]
        public void SysTenants_is_for_the_host_only()
        {
            // The tenant admin gets a 500 whose body holds the error-message markup. Signing in as
            // administrator with an empty second argument reaches the page and shows its 未激活
            // option.
            var tenant = _site.SignIn("admin").Get("/BaseSystem/SysTenants");
            Assert.Equal(HttpStatusCode.InternalServerError, tenant.Status);
            Assert.Contains("error-message", tenant.Text);
            var host = _site.SignIn("administrator", "").Get("/BaseSystem/SysTenants").Text;
            Assert.Contains("<option value=\"false\">未激活</option>", host);
        }

        [Fact]
        public void SysUsers_offers_only_the_roles_a_user_may_hand_out()
        {
            Site.Db(c =>
            {
                c.Roles.Add(new Role(1, "Guest", "来宾") { RoleType = 3, AccountType = 2 });
                c.Roles.Add(new Role(1, "Member", "成员") { RoleType = 3, AccountType = 1 });
            });
            Site.AddUser("guestadmin", 1, 2, "Pages.SystemMg", "Pages.SystemMg.UserMg");
            Site.AddUser("plainuser", 2, 1, "Pages.SystemMg", "Pages.SystemMg.UserMg");
            // Cuts the page from the RoleNames field to the next </select>, collects option values
            // matching \w+, sorts them and joins them with commas, so an empty string means no
            // role is offered.
            string Roles(string user)
            {
                var page = _site.SignIn(user).Get("/BaseSystem/SysUsers").Text;
                var select = page.Substring(page.IndexOf("name=\"RoleNames\""));
                select = select.Substring(0, select.IndexOf("</select>"));
                return string.Join(",", Regex.Matches(select, "value=\"(\\w+)\"").Cast<Match>().Select(m => m.Groups[1].Value).OrderBy(n => n));
            }
            // admin is offered all four roles, and system only the two seeded with RoleType 3.
            // guestadmin, added with 2 as its third argument, sees only Guest, the role with
            // AccountType 2, and plainuser sees none.
            Assert.Equal("Admin,Guest,Member,System", Roles("admin"));
            Assert.Equal("Guest,Member", Roles("system"));
            Assert.Equal("Guest", Roles("guestadmin"));
            Assert.Equal("", Roles("plainuser"));
        }

        [Fact]
        public void KindEditorUploadFile_stores_files_and_clamps_the_size()
        {
            var admin = _site.SignIn("admin");
            string Upload(int bytes, string name = "a.zip", string dir = "image")
            {
                var form = new MultipartFormDataContent { { new ByteArrayContent(new byte[bytes]), "imgFile", name } };
                return admin.Post("/BaseSystem/KindEditorUploadFile?dir=" + dir, form).Text;
            }
            var stored = Upload(10);
            Assert.Contains("\"error\":0", stored);
            // The url from the JSON reply is combined with the site root to check that exactly 10
            // bytes reached disk.
            var url = Regex.Match(stored, "\"url\":\"([^\"]+)\"").Groups[1].Value;
            Assert.Equal(10, new System.IO.FileInfo(System.IO.Path.Combine(_site.Root, url)).Length);
            // The next three calls cover an empty post, a refused aspx extension and a dir that
            // climbs above the upload folder. The last must also leave no file ending in _b.zip
            // anywhere under the site root.
            Assert.Contains("请选择要上传的文件", admin.Post("/BaseSystem/KindEditorUploadFile", "").Text);
            Assert.Contains("不允许上传aspx类型的文件", Upload(10, "a.aspx"));
            Assert.Contains("文件上传失败", Upload(10, "b.zip", "../.."));
            Assert.Empty(System.IO.Directory.GetFiles(_site.Root, "*_b.zip", System.IO.SearchOption.AllDirectories));

            // Each tuple sets SYSTEMUPLOADFILEMAXSIZE, uploads the largest size expected to pass
            // and, where a limit is named, one byte more. With 0, 1048575 bytes pass and 1048576
            // is refused as over 1M. With abc, 10485759 passes and 10485760 is refused as over
            // 10M. With 500, an 11534336-byte file passes and no refusal is checked.
            foreach (var (setting, accepted, refused) in new[] { ("0", 1048575, "1M"), ("abc", 10485759, "10M"), ("500", 11534336, null) })
            {
                Site.Db(c => c.Settings.Single(s => s.Name == "SYSTEMUPLOADFILEMAXSIZE").Value = setting);
                Assert.Contains("\"error\":0", Upload(accepted));
                if (refused != null)
                {
                    Assert.Contains("不能超过" + refused, Upload(accepted + 1));
                }
            }
        }
    }
}
