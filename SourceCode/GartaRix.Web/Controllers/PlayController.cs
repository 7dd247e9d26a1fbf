/*
 * Picks a training camp for an anonymous display screen and shows either its live view or a
 * waiting page. Index and IndexWithScore take the same steps. An id of "1" means the first camp in
 * state 3. Any other id, or the camp number kept in session when the id is empty, is looked up by
 * key. With no number at all, the user is redirected to camp selection. A camp found by number is
 * saved in session, so later visits without an id reopen it.
 */
using Abp.Authorization;
using Abp.Auditing;
using System.Threading.Tasks;
using System.Web.Mvc;
using Abp.Domain.Repositories;
using CalrivexZero.ToolCommon.StringModel;
using GartaRix.BaseSystem.Query;
using GartaRix.TrainingCamp;
using GartaRix.Views.Shared.Camp;

namespace GartaRix.Controllers
{

    /// <summary>
    /// 得分播放控制器
    /// </summary>
    /// <seealso cref="CalrivexControllerBase" />
    [AbpAllowAnonymous]
    [DisableAuditing]
    public class PlayController : CalrivexControllerBase
    {
        public PlayController(QueryAppService queryApp, IRepository<CampInfo, string> campRepository)
        {
            this.QueryApp = queryApp;
            this.CampRepository = campRepository;
        }


        /// <summary>
        /// Gets the camp repository.
        /// </summary>
        /// <value>The camp repository.</value>
        protected IRepository<CampInfo, string> CampRepository { get; }


        /// <summary>
        /// Gets the query application.
        /// </summary>
        /// <value>The query application.</value>
        protected QueryAppService QueryApp { get; }

        /// <summary>
        /// The time out
        /// </summary>
        private int TimeOut = 300;


        /// <summary>
        /// 培训演练开始界面
        /// </summary>
        /// <returns>ActionResult.</returns>
        public async Task<ActionResult> Index(string id)
        {
            CampInfo camp;
            // "1" always means the running camp and is never looked up as a key, so a camp whose
            // key is "1" can't be opened through this id.
            if (id == "1")
            {
                camp = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (camp == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
            }
            else
            {
                // For example, after /Play/Index/A7 the camp number A7 is kept in the session, so
                // a later bare /Play/Index opens A7 again.
                var campNo = id.IsEmpty() ? (string)Session["CampNo"] : id;

                if (campNo.IsEmpty())
                {
                    // TempData survives the redirect, so the SelectCamp action receives this
                    // page's URL and title.
                    TempData["SELECTDATA"] = new SelectCampModel()
                    {
                        PageUrl = "/Play/Index",
                        PageTitle = "演示屏选择培训营",
                        HasGroup = false
                    };
                    return RedirectToAction("SelectCamp", "Exercise");
                }

                camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == campNo);
                if (camp == null)
                {
                    CheckErrors($"未查到到编号为【{campNo}】的培训营！");
                    return null;
                }

                Session["CampNo"] = campNo;
                // Session.Timeout counts minutes, so 300 keeps the chosen camp for five idle
                // hours.
                Session.Timeout = TimeOut;

            }
            ViewBag.Camp = ObjectMapper.Map<TrainingCamp.Dto.CampDto>(camp);
            // A camp that isn't running gets the Wait view, which still has the camp in ViewBag.
            // Groups are loaded only for a camp in state 3.
            if (camp.CampState != 3) return View("Wait");
            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);

            return View();
        }

        /// <summary>
        /// 培训演练开始界面
        /// </summary>
        /// <returns>ActionResult.</returns>
        public async Task<ActionResult> IndexWithScore(string id)
        {
            CampInfo camp;
            // The selection logic matches Index step for step. Only the PageUrl handed to camp
            // selection differs, so a change to one action must be made in the other as well.
            if (id == "1")
            {
                camp = await CampRepository.FirstOrDefaultAsync(a => a.CampState == 3);
                if (camp == null)
                {
                    CheckErrors("未查询到正在运行的培训营！");
                    return Content("Error");
                }
            }

            else
            {
                var campNo = id.IsEmpty() ? (string)Session["CampNo"] : id;

                if (campNo.IsEmpty())
                {
                    // Camp selection is given this action's URL instead of Index's, so the chosen
                    // camp is shown with scores.
                    TempData["SELECTDATA"] = new SelectCampModel()
                    {
                        PageUrl = "/Play/IndexWithScore",
                        PageTitle = "演示屏选择培训营",
                        HasGroup = false
                    };
                    return RedirectToAction("SelectCamp", "Exercise");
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
            // As in Index, state 3 is the only state that loads groups and renders the score view.
            if (camp.CampState != 3) return View("Wait");
            ViewBag.Groups = await QueryApp.GetCampGroups(camp.Id);

            return View();
        }

    }
}
