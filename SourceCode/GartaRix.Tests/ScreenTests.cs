/*
 * Exercises the training-camp admin pages and the exercise display screens of the running site.
 * The tests use the RUN, WAIT and DONE camps that the Site fixture seeds. Group inserts or updates
 * one camp group row directly in the database. Each test sets a group's state and then checks
 * which page, redirect or text the screens give for it. No group is ever deleted, so later steps
 * and other tests in the collection still see the groups made here.
 */
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using GartaRix.TrainingCamp;
using Xunit;

namespace GartaRix.Tests
{
    /// <summary>
    /// 培训营管理页面和演练大屏（营 RUN 运行中、WAIT 已审核、DONE 结束，见 Site）
    /// </summary>
    [Collection("Site")]
    public class ScreenTests
    {
        private readonly Site _site;

        public ScreenTests(Site site)
        {
            _site = site;
        }

        /// <summary>
        /// Upserts by id: an existing group keeps its camp and name and only takes the new state,
        /// and the camp defaults to RUN.
        /// </summary>
        private static void Group(string id, int state, string camp = "RUN")
        {
            Site.Db(c =>
            {
                var group = c.CampGroupInfos.FirstOrDefault(g => g.Id == id);
                if (group == null)
                {
                    c.CampGroupInfos.Add(group = new CampGroupInfo { Id = id, CampNo = camp, GroupName = "组" + id });
                }
                group.CampGroupState = state;
            });
        }

        [Fact]
        public void Train_pages_show_camps_groups_and_reports()
        {
            Group("T-G", 2);
            Site.Db(c => c.GroupScoreInfos.Add(new GroupScoreInfo { GroupNo = "T-G", Score = 60, AudienceScore = 2, PhoneScore = 3 }));
            var admin = _site.SignIn("admin");
            var camp = admin.Get("/Train/Camp").Text;
            Assert.Contains("<select name=\"AuditState\"><option value=\"1\">新建</option><option value=\"2\">已审核</option></select>", camp);
            Assert.Contains("未发现培训营编号", admin.Get("/Train/CampGroup").Text);
            Assert.Contains("<option value=\"9\">结束</option>", admin.Get("/Train/CampGroup/RUN").Text);
            Assert.Contains("P-RUN", admin.Get("/Train/CampAttach/RUN").Text);
            var select = admin.Get("/Train/Eval").Text;
            Assert.Contains("<option value=\"RUN\">运行营</option>", select);
            // The evaluation picker lists RUN but not the WAIT camp.
            Assert.DoesNotContain("WAIT", select);
            Assert.Contains("<option value=\"DONE\">结束营</option>", admin.Get("/Train/Portrait").Text);
            Assert.Contains("data-id=\"T-G\"", admin.Get("/Train/Eval/RUN").Text);
            Assert.Contains("生成画像", admin.Get("/Train/GeneratePortrait/RUN").Text);
            // 60 + 2 + 3 = 65: the report shows score, audience, phone and total, and it is
            // fetched by a new browser that has not signed in.
            Assert.Contains("60 / 2 / 3 / 65", _site.Browser().Get("/Train/Report/T-G").Text);
        }

        [Fact]
        public void Screens_route_by_group_and_camp_state()
        {
            var screen = _site.Browser();
            // With nothing selected, the headquarter screen redirects to camp selection, which
            // lists WAIT but not DONE.
            Assert.Equal("/Exercise/SelectCamp", screen.Get("/Exercise/Headquarter").Location);
            var choices = screen.Get("/Exercise/SelectCamp").Text;
            Assert.Contains("<option value=\"WAIT\">待运行营</option>", choices);
            Assert.DoesNotContain("DONE", choices);

            // S-G moves through states 1, 102, 2, 3 and 9, and the requests after each step check
            // the screen text or redirect for that state.
            Group("S-G", 1);
            Assert.Equal("/Exercise/HeadquarterStu", screen.Get("/Exercise/Student/S-G").Location);
            Assert.Contains("培训营已就绪", screen.Get("/Exercise/Headquarter").Text);
            Group("S-G", 102);
            Assert.Contains("指挥部组建中", screen.Get("/Exercise/Headquarter").Text);
            Group("S-G", 2);
            Assert.Equal("/Exercise/Leader", screen.Get("/Exercise/Headquarter/1").Location);
            Assert.Contains("学员屏：演练进行中", screen.Get("/ExerciseV2/Student/S-G").Text);
            Group("S-G", 3);
            Assert.Contains("正在生成演练报告", screen.Get("/Exercise/Leader").Text);
            Assert.Contains("正在生成演练报告", screen.Get("/Exercise/Public/S-G").Text);
            Group("S-G", 9);
            Assert.Equal("/Exercise/StuReport/S-G", screen.Get("/Exercise/Display/S-G").Location);
            Assert.Contains("培训营分组已演练结束", screen.Get("/Exercise/Headquarter").Text);
            // An unknown group number gives a message that names it.
            Assert.Contains("未查到到编号为【NONE】", screen.Get("/Exercise/Public/NONE").Text);

            Assert.Contains("专家屏：演练进行中", screen.Get("/Exercise/Specialist/1").Text);
            Assert.Contains("等待演练开始", screen.Get("/ExerciseV2/Specialist/WAIT").Text);
            Assert.Contains("data-id=\"RUN\"", screen.Get("/Play/IndexWithScore/1").Text);
            Assert.Contains("等待演练开始", screen.Get("/ExerciseV2/Play/WAIT").Text);
            // Uses a new browser, so nothing stored in screen's cookies applies and the request
            // goes back to camp selection.
            Assert.Equal("/Exercise/SelectCamp", _site.Browser().Get("/Play").Location);
            // Called only for its effect on this browser; the pages in the loop carry no camp id,
            // yet they are expected to list S-G of camp RUN.
            screen.Get("/ExerciseV2/Manual/RUN");
            foreach (var page in new[] { "/ExerciseV2/Specialist/1", "/ExerciseV2/Play/1", "/ExerciseV2/PlayWithScore/1", "/ExerciseV2/Manual" })
            {
                Assert.Contains("data-id=\"S-G\"", screen.Get(page).Text);
            }
        }

        [Fact]
        public void Screens_answer_scores_voice_and_the_exported_sql()
        {
            Group("E-G", 2);
            Site.Db(c => c.GroupScoreInfos.Add(new GroupScoreInfo { GroupNo = "E-G", Score = 7 }));
            var screen = _site.Browser();
            // The expected JSON fragment includes the score written as 7.0, so the match depends
            // on how the score field is serialized.
            Assert.Contains("\"groupNo\":\"E-G\",\"groupName\":\"组E-G\",\"campGroupState\":2,\"score\":7.0", screen.Get("/Exercise/QueryScore").Text);
            Assert.Equal("/Exercise/Student", screen.Get("/Exercise/Select/1").Location);
            Assert.Contains("GIS推演", screen.Get("/ExerciseV2/Index").Text);
            Assert.Contains("组E-G", screen.Get("/Exercise/Manual/RUN").Text);

            var wave = screen.Get("/ExerciseV2/Voice?txt=" + WebUtility.UrlEncode("演练开始"));
            // A WAV file has RIFF at offset 0 and WAVE at offset 8; the length check expects real
            // audio, not just a header.
            Assert.Equal("RIFF", Encoding.ASCII.GetString(wave.Bytes, 0, 4));
            Assert.Equal("WAVE", Encoding.ASCII.GetString(wave.Bytes, 8, 4));
            Assert.True(wave.Bytes.Length > 20000);
            // 没有文字时朗读失败：请求得到错误应答，站点继续应答下面的请求
            Assert.Equal(HttpStatusCode.InternalServerError, screen.Get("/ExerciseV2/Voice").Status);
            Assert.Equal(HttpStatusCode.InternalServerError, screen.Get("/Exercise/Voice").Status);
            // Without sign-in, both export actions redirect to the login page.
            Assert.StartsWith("/Account/Login", screen.Get("/Exercise/ExportSql/RUN").Location);
            Assert.StartsWith("/Account/Login", screen.Get("/ExerciseV2/ExportSql/RUN").Location);

            var admin = _site.SignIn("admin");
            Assert.Equal("/Exercise/SelectCampAll", admin.Get("/Exercise/ExportSql").Location);
            Assert.Contains("<option value=\"DONE\">结束营</option>", admin.Get("/Exercise/SelectCampAll").Text);
            // ExportSql answers with a file path, not the SQL text; the file is read from disk
            // because the site runs on the same machine.
            var sql = File.ReadAllText(admin.Get("/Exercise/ExportSql/RUN").Text);
            Assert.Contains("INSERT INTO [dbo].[Train_Camps] ([Name], [Description], [CampState], [PackageNo]", sql);
            Assert.Contains("N'运行营', NULL, 3, N'P-RUN'", sql);
            Assert.Contains("N'组E-G'", sql);
            Assert.Contains("INSERT INTO [dbo].[Train_CampGroupScores]", sql);
        }
    }
}
