/*
 * Serves the training-camp big-screen pages: each screen action takes a group or camp number from
 * the route id, or else from the session keys "GroupNo" and "CampNo", loads the record, saves the
 * number back to the session and picks a view from the record's state code. When no number is
 * known, an action puts a SelectCampModel into TempData under SelectDataKey and redirects to
 * SelectCamp or SelectCampAll. Those actions read the model back, add the camp select markup and
 * render "_Select", whose PageUrl leads back to the screen that asked. Headquarter, Student and
 * Leader redirect to one another by group state: Headquarter renders states 1, 101, 102 and 103,
 * while Student and Leader render states 2, 3 and 9. The controller also returns spoken text as
 * WAV audio, a SQL export path and score data as JSON.
 */
using System.Data.Entity;
using System.IO;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Mvc;
using Abp.Auditing;
using Abp.Authorization;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Web.Mvc.Authorization;
using Abp.Web.Models;
using CalrivexZero.ToolCommon.LogHelpers;
using CalrivexZero.ToolCommon.StringModel;
using GartaRix.BaseSystem.Query;
using GartaRix.CommonManager.Export;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCampGroup.Dto;
using GartaRix.TrainingPortrait;
using GartaRix.TrainingPortrait.Dto;
using GartaRix.Views.Shared.Camp;

namespace GartaRix.Controllers
{
    /// <summary>
    /// 大屏系统
    /// </summary>
    [AbpAllowAnonymous, DisableAuditing]
    public class ExerciseV2Controller : CalrivexControllerBase
    {
        #region 公共定义
        /// <summary>
        /// TempData key shared by every action that redirects to SelectCamp or SelectCampAll.
        /// TempData keeps a value only until it is read on a later request, so the model set here
        /// is consumed by one selection page load.
        /// </summary>
        public const string SelectDataKey = "SELECTDATA";

        private readonly ExportManger _exportManger;

        /// <summary>
        /// Assigned to Session.Timeout, which ASP.NET reads in minutes, so each screen action that
        /// stores a number keeps the session alive for 300 minutes.
        /// </summary>
        int TimeOut = 300;
        protected QueryAppService QueryApp { get; }
        protected IRepository<CampInfo, string> CampRepository { get; }

        protected IRepository<CampGroupInfo, string> GroupRepository { get; }

        protected PortraitAppService PortraitApp { get; }

        /// <summary>
        /// 构造方法
        /// </summary>
        public ExerciseV2Controller(QueryAppService queryApp, 
            IRepository<CampGroupInfo, string> groupRepository,
            IRepository<CampInfo, string> campRepository, PortraitAppService portraitApp
            , ExportManger exportManger
            ) : base(null)
        {
            this.QueryApp = queryApp;
            GroupRepository = groupRepository;
            CampRepository = campRepository;
            PortraitApp = portraitApp;

            _exportManger = exportManger;
        }

        #endregion

        #region 训练大屏入口

        /// <summary>
        /// 训练大屏入口
        /// </summary>
        public ActionResult Index()
        {
            // Clears both stored numbers, so the next screen action finds none and goes to camp
            // selection instead of reopening the last camp or group.
            Session["GroupNo"] = "";
            Session["CampNo"] = "";
            return View();
        }
        /// <summary>
        /// 清除Session中的编号
        /// </summary>
        public ActionResult Clear()
        {
            // Same reset as Index, but it returns an empty body instead of a page.
            Session["GroupNo"] = "";
            Session["CampNo"] = "";
            return Content("");
        }
        /// <summary>
        /// 根据类型进入不同的大屏
        /// </summary>
        public ActionResult Select(int? id)
        {
            // A missing id and any value outside 1 to 6 both fall back to Index. For example, id=4
            // goes to Specialist and id=7 goes to Index.
            if (id == null)
            {
                return RedirectToAction("Index");
            }
            switch (id)
            {
                case 1:
                    return RedirectToAction("Student");
                case 2:
                    return RedirectToAction("Leader");
                case 3:
                    return RedirectToAction("Public");
                case 4:
                    return RedirectToAction("Specialist");
                case 5:
                    return RedirectToAction("Manual");
                case 6:
                    return RedirectToAction("Gis");
            }

            return RedirectToAction("Index");
        }

        #endregion

        #region 指挥部大屏

        /// <summary>
        /// 学员屏
        /// </summary>
        public ActionResult HeadquarterStu()
        {
            //指挥长确认后可直接进入
            return RedirectToAction("Headquarter");
        }

        /// <summary>
        /// 指挥长屏跳转
        /// </summary>
        public ActionResult HeadquarterLeader()
        {
            // id = 1 marks the caller as the commander screen, so Headquarter sets IsLeader and
            // later sends it back to Leader, not Student.
            return RedirectToAction("Headquarter", new { id = 1 });
        }

        /// <summary>
        /// 指挥长屏到学员屏，进来后都在这个方法中进行分发
        /// </summary>
        /// <param name="id">1-指挥长屏过来的，2-学员屏过来的</param>
        public async Task<ActionResult> Headquarter(int? id)
        {
            // Only id 1 counts as the commander. A null id, 2 or any other value is treated as the
            // student screen.
            ViewBag.IsLeader = (id == 1);

            var groupNo = ((string)Session["GroupNo"]);

            //指挥长过来，没有Session直接返回，选择
            if (groupNo.IsEmpty())
            {
                // The selection page returns the user to Leader or Student, not to this action.
                // Those actions store the chosen group and then redirect here when the group's
                // state calls for it.
                if (id == 1)
                {
                    TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Leader", PageTitle = "指挥长屏选择培训营", HasGroup = true };
                }
                else
                {
                    TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Student", PageTitle = "学员屏选择培训营", HasGroup = true };
                }
                return RedirectToAction("SelectCamp");
            }
            // Stores the number again and resets the session lifetime to TimeOut, so a screen that
            // stays on this page keeps its group.
            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo).FirstOrDefaultAsync(a => a.Id == groupNo);
            if (group == null)
            {
                CheckErrors($"未查到到编号为【{groupNo}】的培训营分组！");
                return Content("");
            }
            if (group.CampInfo.CampState == 9)
            {
                CheckErrors("培训营已演练结束！");
            }
            if (group.CampGroupState == 9)
            {
                CheckErrors("培训营分组已演练结束！");
            }
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);

            #region 根据分组的进度跳转不同的页面

            // States 1 and 101 show the Enter view. State 102 shows this action's view with
            // HasBuilded false, and 103 shows it with HasBuilded true. Any other state, such as 2,
            // is sent to Leader or Student, depending on id.
            switch (group.CampGroupState)
            {
                case 1:
                    return View("Enter");
                case 101:
                    return View("Enter");
                case 102:
                    ViewBag.HasBuilded = false;
                    return View();
                case 103:
                    ViewBag.HasBuilded = true;
                    return View();
                default:
                    return id == 1
                        ? RedirectToAction("Leader")
                        : RedirectToAction("Student");
            }

            #endregion
        }
        #endregion

        #region 学员屏
        /// <summary>
        /// 学员屏
        /// </summary>
        public async Task<ActionResult> Student(string id)
        {

            // A route id takes precedence over the session, so a direct link opens that group even
            // when the session holds another one.
            var groupNo = id.IsEmpty() ? ((string)Session["GroupNo"]) : id;

            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Student", PageTitle = "学员屏选择培训营", HasGroup = true };
                return RedirectToAction("SelectCamp");
            }
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo).FirstOrDefaultAsync(a => a.Id == groupNo);
            if (group == null)
            {
                CheckErrors($"未查到到编号为【{groupNo}】的培训营分组！");
                return Content("");
            }
            // The number is stored only after the lookup succeeds, so an unknown id does not
            // replace the group already in the session.
            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;
            // State 2 gets the main student view. States 3 and 9 get WaitRport with a report
            // message. Any other state goes through HeadquarterStu to Headquarter, which handles
            // states 1 and 101 to 103.
            if (group.CampGroupState != 2)
            {
                string msg;
                switch (group.CampGroupState)
                {
                    case 3:
                        msg = "正在生成演练报告";
                        break;
                    case 9:
                        msg = "演练报告已生成";
                        break;
                    default:
                        return RedirectToAction("HeadquarterStu");
                }
                ViewBag.IsLeader = false;
                ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
                ViewBag.Text = msg;
                return View("WaitRport");
            }
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            return View();
        }

        #endregion

        #region 指挥长屏

        /// <summary>
        /// 指挥长屏
        /// </summary>
        public async Task<ActionResult> Leader(string id)
        {
            var groupNo = id.IsEmpty() ? ((string)Session["GroupNo"]) : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Leader", PageTitle = "指挥长屏选择培训营", HasGroup = true };
                return RedirectToAction("SelectCamp");
            }
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo).FirstOrDefaultAsync(a => a.Id == groupNo);
            if (group == null)
            {
                CheckErrors($"未查到到编号为【{groupNo}】的培训营分组！");
                return Content("");
            }
            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;
            // Same state handling as Student, except that IsLeader is true and other states go
            // through HeadquarterLeader, which keeps the commander flag on the way to Headquarter.
            if (group.CampGroupState != 2)
            {
                string msg;
                switch (group.CampGroupState)
                {
                    case 3:
                        msg = "正在生成演练报告";
                        break;
                    case 9:
                        msg = "演练报告已生成";
                        break;
                    default:
                        return RedirectToAction("HeadquarterLeader");
                }
                ViewBag.IsLeader = true;
                ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
                ViewBag.Text = msg;
                return View("WaitRport");
            }

            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            return View();
        }
        #endregion

        #region 状态处理

        /// <summary>
        /// 公共屏
        /// </summary>
        public async Task<ActionResult> Public(string id)
        {
            var groupNo = id.IsEmpty() ? ((string)Session["GroupNo"]) : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Public", PageTitle = "公共屏选择培训营", HasGroup = true };
                return RedirectToAction("SelectCamp");
            }
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo).FirstOrDefaultAsync(a => a.Id == groupNo);
            if (group == null)
            {
                CheckErrors($"未查到到编号为【{groupNo}】的培训营分组！");
                return Content("");
            }
            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;

            // Group is set before the state branch, so PublicWait and the main view both receive
            // it.
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            if (@group.CampGroupState != 2)
            {
                var text = "";
                // Each non-running state gets a status text for PublicWait. State 9 goes to the
                // group's report instead. A state not listed here, or state 1, renders PublicWait
                // with empty text, and ViewBag.State lets the view tell these cases apart.
                switch (group.CampGroupState)
                {
                    case 1:
                        text = "";
                        break;
                    case 101:
                        text = "培训营已就绪";
                        break;
                    case 102:
                        text = "正在组建指挥部";
                        break;
                    case 103:
                        text = "等待演练开始";
                        break;
                    case 3:
                        text = "正在生成演练报告";
                        break;
                    case 9:
                        return RedirectToAction("StuReport", new {id = groupNo });
                }
                ViewBag.State = group.CampGroupState;
                ViewBag.Text = text;
                return View("PublicWait");
            }
            return View();
        }

        /// <summary>
        /// 训练大屏展示入口
        /// </summary>
        [AccessOriginal]
        public async Task<ActionResult> Display(string id)
        {
            // Uses only the route id. It never reads or writes the session and never redirects to
            // selection, so the caller must name the group.
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo).FirstOrDefaultAsync(a => a.Id == id);
            if (group == null)
            {
                CheckErrors($"未查到到编号为【{id}】的培训营分组！");
                return Content("");
            }

            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            if (@group.CampGroupState != 2)
            {
                var text = "";
                switch (group.CampGroupState)
                {
                    case 1:
                        text = "";
                        break;
                    case 101:
                        text = "培训营已就绪";
                        break;
                    case 102:
                        text = "正在组建指挥部";
                        break;
                    case 103:
                        text = "等待演练开始";
                        break;
                    case 3:
                        text = "正在生成演练报告";
                        break;
                    case 9:
                        // Passes the same group number on, so StuReport shows this group's report
                        // without needing the session.
                        return RedirectToAction("StuReport", new {id });
                }
                ViewBag.State = group.CampGroupState;
                ViewBag.Text = text;
                return View("PublicWait");
            }
            // The running state 2 renders the "_Run/Display" view, not the view named after this
            // action.
            return View("_Run/Display");
        }

        #endregion

        #region 专家屏

        /// <summary>
        /// 专家屏
        /// </summary>
        public async Task<ActionResult> Specialist(string id)
        {
            CampInfo camp = null;
            //1:展示为正在运行的培训营
            if (id == "1")
            {
                // There is no ordering, so if several camps have state 3, the query decides which
                // one is shown.
                camp = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (camp == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
            }
            else
            {
                // Any other id, or a missing one, uses the session's camp number. Only a found
                // camp is written back to the session.
                var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

                if (campNo.IsEmpty())
                {
                    TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Specialist", PageTitle = "专家屏选择培训营", HasGroup = false };
                    return RedirectToAction("SelectCamp");
                }

                camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
                if (camp == null)
                {
                    CheckErrors($"未查到到编号为【{campNo}】的培训营！");
                    return null;
                }
                Session["CampNo"] = campNo;
                Session.Timeout = TimeOut;
            }

            ViewBag.Camp = ObjectMapper.Map<TrainingCamp.Dto.CampDto>(camp);
            // Groups are loaded before the state check, so SpecWait gets them as well as the main
            // view.
            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);

            #region 根据培训营的进度跳转不同的页面
            // Only state 3 shows the main view. State 9 shows the ended text, and every other
            // state shows the waiting text.
            if (camp.CampState != 3)
            {
                string text = camp.CampState == 9 ? "演练已结束" : "等待演练开始";
                ViewBag.Text = text;
                return View("SpecWait");
            }
            #endregion
            return View();
        }
        #endregion

        #region 演示屏

        #region 演示屏

        /// <summary>
        /// 演示屏
        /// </summary>
        public async Task<ActionResult> Play(string id)
        {
            CampInfo camp = null;
            //1:展示为正在运行的培训营
            if (id == "1")
            {
                // As in Specialist, id "1" selects the first camp with CampState 3 and does not
                // touch the session.
                camp = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (camp == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
            }
            else
            {
                var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

                if (campNo.IsEmpty())
                {
                    // The selection page sends the user to the /Play/Index path, not to this
                    // controller. The explicit controller name keeps the redirect pointing at this
                    // controller's SelectCamp.
                    TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/Play/Index", PageTitle = "演示屏选择培训营", HasGroup = false };
                    return RedirectToAction("SelectCamp", "ExerciseV2");
                }

                camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
                if (camp == null)
                {
                    CheckErrors($"未查到到编号为【{campNo}】的培训营！");
                    return null;
                }
                Session["CampNo"] = campNo;
                Session.Timeout = TimeOut;
            }

            ViewBag.Camp = ObjectMapper.Map<TrainingCamp.Dto.CampDto>(camp);

            #region 根据培训营的进度跳转不同的页面
            // Unlike Specialist, groups are fetched only for a running camp, so "_Play/Wait" gets
            // just the camp.
            if (camp.CampState != 3)
            {
                return View("_Play/Wait");
            }
            #endregion

            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);
            return View("_Play/Index");
        }
        #endregion

        #region 带得分的演示屏

        /// <summary>
        /// 演示屏
        /// </summary>
        public async Task<ActionResult> PlayWithScore(string id)
        {
            CampInfo camp = null;
            //1:展示为正在运行的培训营
            if (id == "1")
            {
                // Same flow as Play. Only the return path after selection and the final view
                // differ.
                camp = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (camp == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
            }
            else
            {
                var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

                if (campNo.IsEmpty())
                {
                    // After selection, the user returns to /Play/IndexWithScore, which keeps the
                    // score variant of the screen.
                    TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/Play/IndexWithScore", PageTitle = "演示屏选择培训营", HasGroup = false };
                    return RedirectToAction("SelectCamp", "ExerciseV2");
                }

                camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
                if (camp == null)
                {
                    CheckErrors($"未查到到编号为【{campNo}】的培训营！");
                    return null;
                }
                Session["CampNo"] = campNo;
                Session.Timeout = TimeOut;
            }

            ViewBag.Camp = ObjectMapper.Map<TrainingCamp.Dto.CampDto>(camp);

            #region 根据培训营的进度跳转不同的页面
            if (camp.CampState != 3)
            {
                return View("_Play/Wait");
            }
            #endregion

            // Groups are loaded only when the camp is running (state 3), the same as in Play.
            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);
            return View("_Play/IndexWithScore");
        }
        #endregion

        #endregion

        #region 学员演练结束得分页面

        /// <summary>
        /// 学员演练结束得分页面
        /// </summary>
        public async Task<ActionResult> StuReport(string id)
        {
            // Public and Display redirect here with the group number in the route, so the report
            // also opens without a session. This action never writes the session.
            var groupNo = id.IsEmpty() ? ((string)Session["GroupNo"]) : id;

            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/StuReport", PageTitle = "演练报告选择培训营", HasGroup = true };
                return RedirectToAction("SelectCamp");
            }
            // The report model comes from PortraitApp. A null result is treated as an unknown
            // group number.
            var model = await PortraitApp.GetGroupReportBase(groupNo);
            if (model == null)
            {
                CheckErrors($"未查到到编号为【{groupNo}】的培训营分组！");
                return Content("");
            }

            return View(model);
        }
        #endregion

        #region 手动记录
        /// <summary>
        /// 演练屏
        /// </summary>
        public async Task<ActionResult> Manual(string id)
        {
            var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

            if (campNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Manual", PageTitle = "培训营演练情况手动记录", HasGroup = false };
                return RedirectToAction("SelectCamp");
            }

            // The null-conditional accesses below keep a missing camp from throwing here if
            // execution continues past these checks.
            var camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
            if (camp == null)
            {
                CheckErrors($"未查到到编号为【{campNo}】的培训营！");
            }
            if (camp?.CampState == 9)
            {
                CheckErrors("培训营已结束！");
            }
            // The number is stored after the checks, whatever the lookup found.
            Session["CampNo"] = campNo;
            Session.Timeout = TimeOut;
            ViewBag.CampName = camp?.Name;
            // Groups are queried by the requested number, not by camp.Id, so the query runs even
            // when no camp was found.
            ViewBag.Groups = await QueryApp.GetCampGroups(campNo);
            return View();
        }

        #endregion

        #region gis 推演实时路径
        /// <summary>
        /// 演练屏
        /// </summary>
        public async Task<ActionResult> Gis(string id)
        {
            // Same resolution and checks as Manual. This view gets the camp's number and name
            // rather than its groups.
            var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

            if (campNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/Gis", PageTitle = "培训营GIS推演实时路径", HasGroup = false };
                return RedirectToAction("SelectCamp");
            }

            var camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
            if (camp == null)
            {
                CheckErrors($"未查到到编号为【{campNo}】的培训营！");
            }
            if (camp?.CampState == 9)
            {
                CheckErrors("培训营已结束！");
            }
            Session["CampNo"] = campNo;
            Session.Timeout = TimeOut;
            // Comes from the loaded camp, so it is null when the lookup failed, even though the
            // session keeps the requested number.
            ViewBag.CampNo = camp?.Id;
            ViewBag.CampName = camp?.Name;
            return View();
        }
        #endregion
        /// <summary>
        /// 导出训练记录
        /// </summary>
        [AbpMvcAuthorize()]
        public async Task<ActionResult> ExportSql(string id)
        {
            // Besides the authorization attribute, an unauthenticated request gets an explicit 401
            // result here.
            if (!User.Identity.IsAuthenticated)
            {
                return new HttpUnauthorizedResult();
            }
            var campNo = id.IsEmpty() ? ((string)Session["CampNo"]) : id;

            if (campNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel { PageUrl = "/ExerciseV2/ExportSql", PageTitle = "导出SQL选择培训营", HasGroup = false };
                // SelectCampAll also lists camps in state 9, so finished camps can be exported.
                return RedirectToAction("SelectCampAll");
            }
            Session["CampNo"] = campNo;
            Session.Timeout = TimeOut;
            // The export manager returns a file path relative to the application base directory.
            var file = await _exportManger.ExportSql(campNo);
            // Returns the full path as plain text. The caller receives a location, not the file's
            // contents.
            return Content(System.AppDomain.CurrentDomain.BaseDirectory + file);
        }
        #region 帮助方法

        /// <summary>
        /// 选择培训营
        /// </summary>
        public async Task<ActionResult> SelectCamp()
        {
            // The TempData value is read once. Reloading this page, or opening it directly, finds
            // nothing and goes to Student, which with no stored group sets a student selection
            // model and comes back here.
            var model = (SelectCampModel)TempData[SelectDataKey];
            if (model == null)
            {
                return RedirectToAction("Student");
            }
            // Lists camps in states 2 and 3 only, unlike SelectCampAll.
            var html = await QueryApp.GetCampSelectStr(new int[] { 2, 3 });
            model.CampSelect = html;
            ViewBag.Select = model;
            return View("_Select");
        }
        /// <summary>
        /// 选择培训营所有
        /// </summary>
        public async Task<ActionResult> SelectCampAll()
        {
            var model = (SelectCampModel)TempData[SelectDataKey];
            if (model == null)
            {
                return RedirectToAction("Student");
            }
            // Adds state 9 to the states offered by SelectCamp.
            var html = await QueryApp.GetCampSelectStr(new int[] { 2, 3, 9 });
            model.CampSelect = html;
            ViewBag.Select = model;
            return View("_Select");
        }

        /// <summary>
        /// 语音播放器
        /// </summary>
        /// <param name="txt">播报的文本</param>
        /// <param name="rate">语速：-10到10</param>
        /// <param name="vol">音量：0-100之间的整数</param>
        [HttpGet]
        [WrapResult(false, true)]
        public ActionResult Voice(string txt, int? rate = null, int? vol = null)
        {
            // 1.生成一个 MemoryStream 对象
            using (var ms = new MemoryStream())
            {
                // Holds any failure from the worker thread, because an exception thrown on that
                // thread would not reach this request.
                System.Exception error = null;
                // 2.启动一个线程，进行转换
                //    貌似 SetOutputToWaveStream 方法有Bug，不能在线程外打开流，
                //    在线程内部读取流资源，也不会成功。
                var thread = new Thread(() =>
                {
                    // The synthesizer is created, used and disposed entirely inside the worker
                    // thread, which also writes to ms.
                    using (var oSpeech = new SpeechSynthesizer())
                    {
                        try
                        {
                            // With no values given, the rate is 0 and the volume is 90. An
                            // exception from these setters or from Speak is logged and stored in
                            // error.
                            oSpeech.Rate = rate ?? 0;   // 语速 -10到10
                            oSpeech.Volume = vol ?? 90;  // 语音 [0, 100] 之间
                            oSpeech.SetOutputToWaveStream(ms);  // 设置输出到 Wav 流
                            oSpeech.Speak(txt);     // 生成语音
                        }
                        catch (System.Exception ex)
                        {
                            this.LogError(ex);
                            error = ex;
                        }
                    }
                });

                // Join blocks the request until synthesis finishes, so ms holds the whole WAV
                // before it is read. The returned stream is a copy made with ToArray because ms is
                // disposed when the using block exits, before MVC writes the result.
                thread.Start();
                thread.Join(); // 等待线程退出
                if (error != null)
                {
                    // Raises the worker's failure on the request thread instead of returning empty
                    // audio.
                    throw error;
                }

                // 3.设置播放器位置
                ms.Position = 0;

                // 4.返回 FileStreamResult 可播放类型
                return new FileStreamResult(new MemoryStream(ms.ToArray()), "application/wav");
            }
        }
        #endregion

        /// <summary>
        /// 获取得分
        /// </summary>
        [HttpGet]
        [WrapResult(false, true)]
        public async Task<ActionResult> QueryScore(string id)
        {
            // With no id, the first camp whose CampState is 3 is used, the same rule as id "1" in
            // Specialist and Play.
            if (id.IsEmpty())
            {
                var campNo = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (campNo == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
                id = campNo.Id;
            }
            // The score data is fetched by camp number, either the requested one or the running
            // camp's.
            var re = await  QueryApp.GetScoreInfo(id);
            // AllowGet is needed because MVC refuses to return JSON to a GET request without it,
            // and this action accepts only GET.
            return Json(re, JsonRequestBehavior.AllowGet);
        }
    }
}
