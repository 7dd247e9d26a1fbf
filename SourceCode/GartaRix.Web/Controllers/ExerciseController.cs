/*
 * Serves the exercise display screens: student, leader, public, display, specialist,
 * manual-record, GIS, report and score pages, plus SQL export and text-to-speech audio. Group
 * screens resolve a group number from the route id or Session["GroupNo"]. Camp screens use
 * Session["CampNo"] instead. When neither gives a number, the action stores a SelectCampModel in
 * TempData under SelectDataKey and redirects to SelectCamp or SelectCampAll. Those actions read
 * the model once and render the shared picker. Once a record is found, its state number decides
 * the view. Group states other than 2 send the student and leader screens to WaitRport or on to
 * Headquarter, and Headquarter can send them back.
 */
using System;
using System.Collections.Generic;
using System.Data.Entity;
using System.Speech.Synthesis;
using System.Threading;
using System.Threading.Tasks;
using System.Web.Mvc;
using Abp.Auditing;
using Abp.Authorization;
using Abp.AutoMapper;
using Abp.Domain.Repositories;
using Abp.UI;
using Abp.Web.Models;
using Abp.Web.Mvc.Authorization;
using CalrivexZero.ToolCommon.LogHelpers;
using CalrivexZero.ToolCommon.StringModel;
using Microsoft.AspNet.Identity;
using GartaRix.BaseSystem.Query;
using GartaRix.CommonManager.Export;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCamp.Dto;
using GartaRix.TrainingCampGroup.Dto;
using GartaRix.TrainingPortrait;
using GartaRix.Views.Shared.Camp;



namespace GartaRix.Controllers
{
    [AbpAllowAnonymous]
    [DisableAuditing]
    public class ExerciseController : CalrivexControllerBase
    {
        #region 常量

        /// <summary>
        /// TempData key that carries the SelectCampModel from a screen action to SelectCamp or
        /// SelectCampAll; TempData keeps it only until the next read, so each redirect must set it
        /// again.
        /// </summary>
        public const string SelectDataKey = "SELECTDATA";

        #endregion


        #region Constructor

        public ExerciseController(QueryAppService queryApp, IRepository<CampGroupInfo, string> groupRepository,
            IRepository<CampInfo, string> campRepository,
            PortraitAppService portraitApp, ExportManger exportManger) : base(null)
        {
            QueryApp = queryApp;
            GroupRepository = groupRepository;
            CampRepository = campRepository;
            PortraitApp = portraitApp;
            _exportManger = exportManger;
        }

        #endregion Constructor


        #region Properties


        protected QueryAppService QueryApp { get; }

        protected IRepository<CampInfo, string> CampRepository { get; }

        protected IRepository<CampGroupInfo, string> GroupRepository { get; }

        protected PortraitAppService PortraitApp { get; }


        private readonly ExportManger _exportManger;

        // 过期时间
        private int TimeOut = 300;

        #endregion Properties

        #region  Method

        #region Action



        public ActionResult Index()
        {
            // Blanking both session numbers makes every screen reached afterwards without an id
            // fall through to the camp picker.
            Session["GroupNo"] = "";
            Session["CampNo"] = "";
            return View();
        }

        public ActionResult Clear()
        {
            // Same reset as Index, but returns empty content so it can be called without leaving
            // the current page.
            Session["GroupNo"] = "";
            Session["CampNo"] = ""; 
            return Content("");
        }

        /// <summary>
        /// 屏幕选择
        /// </summary>
        public ActionResult Select(int? id)
        {
            // Ids 1 to 6 map to the student, leader, public, specialist, manual and GIS screens;
            // null and any other value go back to Index.
            if (id == null)
            {
                return RedirectToAction("Index");
            }

            if (id != null)
                switch (id.Value)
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

        public ActionResult HeadquarterStu()
        {
            // Calls Headquarter with no id, so ViewBag.IsLeader is false and a missing session
            // group leads to the student picker.
            return RedirectToAction("Headquarter");
        }

        public ActionResult HeadquarterLeader()
        {
            // Passes id = 1, the only value Headquarter treats as the leader variant.
            return RedirectToAction("Headquarter", new { id = 1 });
        }


        /// <summary>
        /// 指挥部搜索画面
        /// </summary>
        /// <returns></returns>
        public async Task<ActionResult> Headquarter(int? id)
        {
            #region default

            // Headquarter takes the group only from the session, never from the route, so it
            // depends on Student or Leader having stored Session["GroupNo"] before redirecting
            // here.
            ViewBag.IsLeader = id == 1;

            var groupNo = (string) Session["GroupNo"];
            if (groupNo.IsEmpty())
            {
                // With no session group, the picker is pointed at the Leader or Student page
                // rather than back at Headquarter; those pages redirect here again if the group's
                // state calls for it.
                if (id == 1)
                {
                    TempData[SelectDataKey] = new SelectCampModel
                    {
                        PageUrl = "/Exercise/Leader",
                        PageTitle = "指挥长屏选择培训营",
                        HasGroup = true
                    };

                    return RedirectToAction("SelectCamp");
                }

                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Student",
                    PageTitle = "学员屏选择培训营",
                    HasGroup = true
                };

                return RedirectToAction("SelectCamp");
            }

            Session["GroupNo"] = groupNo;
            // HttpSessionState.Timeout is in minutes, so each successful lookup extends the
            // session to 300 minutes.
            Session.Timeout = TimeOut;

            //演练详情
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo)
                .FirstOrDefaultAsync(a => a.Id == groupNo);

            if (group == null)
            {
                CheckErrors("未查到到编号为【" + groupNo + "】的培训营分组！");
                return Content("");
            }

            // CheckErrors is still called for camp and group state 9, and the switch below then
            // runs on the same group.
            if (group.CampInfo.CampState == 9)
            {
                CheckErrors("培训营已演练结束！");
            }

            if (group.CampGroupState == 9)
            {
                CheckErrors("培训营分组已演练结束！");
            }

            //分组详情
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);

            // States 1 and 101 show the Enter view, and 102 and 103 show the headquarters view
            // with HasBuilded false or true. Any other state, such as 2, goes to the Leader or
            // Student screen chosen by id.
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
                    if (id == 1)
                    {
                        return RedirectToAction("Leader");
                    }

                    return RedirectToAction("Student");
            }


            #endregion default
        }



        /// <summary>
        /// 学员屏
        /// </summary>
        /// <param name="id">培训营分组编号</param>
        public async Task<ActionResult> Student(string id)
        {
            // A non-empty route id takes priority over the session value, so opening
            // /Exercise/Student/{group} switches the stored group.
            var groupNo = id.IsEmpty() ? (string) Session["GroupNo"] : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Student",
                    PageTitle = "学员屏选择培训营",
                    HasGroup = true
                };

                // SelectCamp renders the picker with the model just placed in TempData; its
                // PageUrl leads back here after a choice.
                return RedirectToAction("SelectCamp");
            }

            //演练详情
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo)
                .FirstOrDefaultAsync(a => a.Id == groupNo);

            if (group == null)
            {
                CheckErrors("未查到到编号为【" + groupNo + "】的培训营分组！");
                return Content("");
            }

            // The group is stored before any redirect below, so HeadquarterStu reaches Headquarter
            // with Session["GroupNo"] already set.
            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;

            //演练结束
            if (group.CampGroupState != 2)
            {
                string tx;
                switch (group.CampGroupState)
                {
                    case 3:
                        tx = "正在生成演练报告";
                        break;
                    case 9:
                        tx = "演练报告已生成";
                        break;
                    default:
                        return RedirectToAction("HeadquarterStu");
                }

                // WaitRport is shared with Leader, and this flag tells the view which screen it
                // serves.
                ViewBag.IsLeader = false;
                //分组详情
                ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
                ViewBag.Text = tx;

                return View("WaitRport");
            }

            //演练开始
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            return View();
        }

        /// <summary>
        /// 指挥长屏
        /// </summary>
        /// <param name="id">培训营分组编号</param>
        public async Task<ActionResult> Leader(string id)
        {
            // Mirrors Student; the differences are the picker's PageUrl and title, IsLeader =
            // true, and the redirect to HeadquarterLeader, which passes id = 1.
            var groupNo = id.IsEmpty() ? (string) Session["GroupNo"] : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Leader",
                    PageTitle = "指挥长屏选择培训营",
                    HasGroup = true
                };

                return RedirectToAction("SelectCamp");
            }

            //演练详情
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo)
                .FirstOrDefaultAsync(a => a.Id == groupNo);

            if (group == null)
            {
                CheckErrors("未查到到编号为【" + groupNo + "】的培训营分组！");
                return Content("");
            }

            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;

            //演练结束
            if (group.CampGroupState != 2)
            {
                string tx;
                switch (group.CampGroupState)
                {
                    case 3:
                        tx = "正在生成演练报告";
                        break;
                    case 9:
                        tx = "演练报告已生成";
                        break;
                    default:
                        // This branch and Headquarter's default case point at each other, but by
                        // state: Headquarter sends only states outside 1 and 101 to 103 here, and
                        // this line sends only states outside 2, 3 and 9 there.
                        return RedirectToAction("HeadquarterLeader");
                }

                ViewBag.IsLeader = true;
                //分组详情
                ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
                ViewBag.Text = tx;

                return View("WaitRport");
            }

            //演练开始
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);
            return View();
        }

        /// <summary>
        /// 公共屏
        /// </summary>
        /// <param name="id">培训营分组编号</param>
        public async Task<ActionResult> Public(string id)
        {
            // Unlike the student and leader screens, the public screen never redirects to
            // Headquarter; it shows a waiting page with a state text instead.
            var groupNo = id.IsEmpty() ? (string) Session["GroupNo"] : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Public",
                    PageTitle = "公共屏选择培训营",
                    HasGroup = true
                };

                return RedirectToAction("SelectCamp");
            }

            //演练详情
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo)
                .FirstOrDefaultAsync(a => a.Id == groupNo);

            if (group == null)
            {
                CheckErrors("未查到到编号为【" + groupNo + "】的培训营分组！");
                return Content("");
            }

            Session["GroupNo"] = groupNo;
            Session.Timeout = TimeOut;

            //分组详情
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);

            //演练结束
            if (group.CampGroupState != 2)
            {
                var text = "";
                // State 9 redirects to StuReport with the group number, so the public screen
                // switches to the report. Other states render PublicWait with the raw state and a
                // text. A state missing from this switch keeps the empty text.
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

                        return RedirectToAction("StuReport", new { id = groupNo });
                }

                // PublicWait receives the raw state number as well as the text, so the view can
                // branch on it.
                ViewBag.State = group.CampGroupState;
                ViewBag.Text = text;


                return View("PublicWait");
            }

            return View();
        }

        /// <summary>
        ///     大屏幕显示
        /// </summary>
        /// <returns></returns>
        [AccessOriginal]
        public async Task<ActionResult> Display(string id)
        {
            //演练详情
            var group = await GroupRepository.GetAllIncluding(a => a.CampInfo)
                .FirstOrDefaultAsync(a => a.Id == id);

            if (group == null)
            {
                CheckErrors("未查到到编号为【" + id + "】的培训营分组！");
                return Content("");
            }

            //分组详情
            ViewBag.Group = ObjectMapper.Map<CampGroupDto>(group);

            //演练结束
            if (group.CampGroupState != 2)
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

                        // Same state handling as Public, except the running state renders the
                        // _Run/Display view rather than the default view.
                        return RedirectToAction("StuReport", new { id = id });
                }

                ViewBag.State = group.CampGroupState;
                ViewBag.Text = text;

                return View("PublicWait");
            }

            return View("_Run/Display");
        }

        /// <summary>
        /// 专家屏
        /// </summary>
        public async Task<ActionResult> Specialist(string id)
        {
            CampInfo camp;
            //默认进入进行中的屏幕
            if (id == "1")
            {
                var campDefault = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);

                if (campDefault == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
                camp = campDefault;
            }
            else
            {
                var campNo = id.IsEmpty() ? (string) Session["CampNo"] : id;
                if (campNo.IsEmpty())
                {
                    TempData[SelectDataKey] = new SelectCampModel
                    {
                        PageUrl = "/Exercise/Specialist",
                        PageTitle = "专家屏选择培训营",
                        HasGroup = false
                    };

                    return RedirectToAction("SelectCamp");
                }

                camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);

                if (camp == null)
                {
                    CheckErrors("未查到到编号为【" + campNo + "】的培训营！");
                    return null;
                }

                // The session camp number is only stored on the explicit-number path; the "1"
                // shortcut leaves Session["CampNo"] unchanged.
                Session["CampNo"] = campNo;
                Session.Timeout = TimeOut;
            }

            //分组详情
            ViewBag.Camp = ObjectMapper.Map<CampDto>(camp);


            // Group list for the whole camp, loaded before the state check so that both SpecWait
            // and the default view receive it.
            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);

            if (camp.CampState != 3)
            {
                // State 3 shows the live specialist view. State 9 gives the ended text, and every
                // other state gives the waiting text on SpecWait.
                var text = camp.CampState != 9 ? "等待演练开始" : "演练已结束";

                ViewBag.Text = text;

                return View("SpecWait");
            }

            return View();
        }

        public async Task<ActionResult> StuReport(string id)
        {
            var groupNo = id.IsEmpty() ? (string) Session["GroupNo"] : id;
            if (groupNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/StuReport",
                    PageTitle = "演练报告选择培训营",
                    HasGroup = true
                };

                return RedirectToAction("SelectCamp");
            }

            // The report comes from PortraitApp rather than the group repository, and a null
            // result means no report data exists for that group number.
            var report = await PortraitApp.GetGroupReportBase(groupNo);
            if (report == null)
            {
                CheckErrors("未查到到编号为【" + groupNo + "】的培训营分组！");
                return Content("");
            }

            return View(report);
        }



        /// <summary>
        /// 培训营演练情况手动记录记录
        /// </summary>
        public async Task<ActionResult> Manual(string id)
        {
            // Uses the camp number from the route or session. Manual and Gis share
            // Session["CampNo"] with Specialist and ExportSql, so choosing a camp on one carries
            // over to the others.
            var campInfoNo = id.IsEmpty() ? (string) Session["CampNo"] : id;
            if (campInfoNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Manual",
                    PageTitle = "培训营演练情况手动记录",
                    HasGroup = false
                };

                return RedirectToAction("SelectCamp");
            }

            var camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campInfoNo);
            if (camp == null)
            {
                CheckErrors("未查到到编号为【" + campInfoNo + "】的培训营！");
            }

            // The null-conditional skips the state check when the lookup found nothing, instead of
            // dereferencing null.
            if (camp?.CampState == 9)
            {
                CheckErrors("培训营已结束！");
            }

            Session["CampNo"] = campInfoNo;
            Session.Timeout = TimeOut;


            // camp?.Name leaves the view's camp name null when no camp was found.
            ViewBag.CampName = camp?.Name;
            // Groups are loaded by the requested number rather than camp.Id, so this call runs
            // even when camp is null.
            ViewBag.Groups = await QueryApp.GetCampGroups(campInfoNo);

            return View();
        }

        /// <summary>
        /// 培训营GIS推演实时路径
        /// </summary>
        public async Task<ActionResult> Gis(string id)
        {
            var campInfoNo = id.IsEmpty() ? (string) Session["CampNo"] : id;
            if (campInfoNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/Gis",
                    PageTitle = "培训营GIS推演实时路径",
                    HasGroup = false
                };

                return RedirectToAction("SelectCamp");
            }

            var camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campInfoNo);
            if (camp == null)
            {
                CheckErrors("未查到到编号为【" + campInfoNo + "】的培训营！");
            }
            else
            if (camp.CampState == 9)
            {
                CheckErrors("培训营已结束！");
            }

            Session["CampNo"] = campInfoNo;
            Session.Timeout = TimeOut;

            // Both values come through null-conditionals and are null when no camp matches
            // campInfoNo.
            ViewBag.CampNo = camp?.Id;
            ViewBag.CampName = camp?.Name;

            return View();
        }


        /// <summary>
        /// 导出Sql
        /// </summary>
        [AbpMvcAuthorize]
        public async Task<ActionResult> ExportSql(string id)
        {
            // Checked in the action as well as by the AbpMvcAuthorize attribute; an anonymous
            // request gets a 401 result before any session or export work.
            if (!User.Identity.IsAuthenticated)
            {
                return new HttpUnauthorizedResult();
            }
            var campInfoNo = id.IsEmpty() ? (string) Session["CampNo"] : id;
            if (campInfoNo.IsEmpty())
            {
                TempData[SelectDataKey] = new SelectCampModel
                {
                    PageUrl = "/Exercise/ExportSql",
                    PageTitle = "导出SQL选择培训营",
                    HasGroup = false
                };

                // Uses SelectCampAll so the picker also lists camps in state 9, which the other
                // screens report as ended.
                return RedirectToAction("SelectCampAll");
            }

            Session["CampNo"] = campInfoNo;
            Session.Timeout = TimeOut;

            var path = await _exportManger.ExportSql(campInfoNo);

            // Returns the server-side file path as plain text, built from the application base
            // directory and the relative path the export manager returned.
            return Content(AppDomain.CurrentDomain.BaseDirectory + path);
        }

        #endregion Action

        #region Select

        public async Task<ActionResult> SelectCamp()
        {
            // TempData yields the model only on the first read after the redirect. A refresh or a
            // direct visit finds null and goes to Student, which, with no session group, stores a
            // fresh model and returns here.
            var model = (SelectCampModel) TempData[SelectDataKey];
            if (model == null)
            {
                return RedirectToAction("Student");
            }

            // Lists camps in states 2 and 3 only; SelectCampAll adds 9.
            var data = await QueryApp.GetCampSelectStr(2, 3);

            model.CampSelect = data;

            ViewBag.Select = model;

            return View("_Select");
        }

        public async Task<ActionResult> SelectCampAll()
        {
            var model = (SelectCampModel) TempData[SelectDataKey];
            if (model == null)
            {
                return RedirectToAction("Student");
            }

            // The extra 9 makes ended camps selectable, which ExportSql relies on.
            var data = await QueryApp.GetCampSelectStr(2, 3, 9);

            model.CampSelect = data;

            ViewBag.Select = model;

            return View("_Select");
        }

        #endregion



        #region Speech

        [HttpGet]
        [WrapResult(false, true)]
        public ActionResult Voice(string txt, int? rate = null, int? vol = null)
        {
            using (var ms = new System.IO.MemoryStream())
            {
                Exception error = null;
                // Synthesis runs on a dedicated thread that the request joins straight away. The
                // response therefore waits for the whole wave stream. Any exception is captured in
                // the closure, because one thrown on that thread would not reach this method.
                var oThread = new Thread(
                    () =>
                    {
                        using (var synth = new SpeechSynthesizer())
                        {
                            try
                            {
                                // A null rate becomes 0. A null volume becomes 90.
                                // SpeechSynthesizer rejects a rate outside -10 to 10 or a volume
                                // outside 0 to 100 with an exception, which is logged here and
                                // rethrown after Join.
                                synth.Rate = rate.GetValueOrDefault();
                                synth.Volume = vol ?? 90;
                                // Output goes into the outer MemoryStream, so the audio is
                                // complete once Speak returns and the thread ends.
                                synth.SetOutputToWaveStream(ms);


                                synth.Speak(txt);
                            }
                            catch (Exception e)
                            {
                                LogHelper.LogError(this, e);
                                error = e;
                            }
                        }
                    });
                oThread.Start();
                oThread.Join();
                if (error != null)
                {
                    throw error;
                }
                ms.Position = 0;
                // The bytes are copied into a new stream because ms is disposed when the using
                // block ends, while the result is written to the response only after this method
                // returns.
                return new FileStreamResult(new System.IO.MemoryStream(ms.ToArray()), "application/wav");
            }
        }

        #endregion Speech

        #region Score

        /// <summary>
        ///     获取分数
        /// </summary>
        /// <returns></returns>
        [HttpGet, WrapResult(false, true)]
        public async Task<ActionResult> QueryScore(string id)
        {
            // An empty id falls back to the first camp in state 3, the same default as the
            // Specialist "1" shortcut; with no such camp, the text "Error" is returned instead of
            // JSON.
            if (StringHelper.IsEmpty(id))
            {
                //默认进入进行中的屏幕
                var campDefault = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);

                if (campDefault == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }

                id = campDefault.Id;
            }

            var data = await QueryApp.GetScoreInfo(id);

            // AllowGet is required because this action answers HttpGet and MVC otherwise refuses
            // to return JSON to GET requests.
            return Json(data, JsonRequestBehavior.AllowGet);
        }

        #endregion Score
        #endregion Method
    }
}
