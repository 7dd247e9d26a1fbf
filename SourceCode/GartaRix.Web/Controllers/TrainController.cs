/*
 * Serves the MVC pages for training camps: listing, groups, attachments, drill evaluation, drill
 * portraits and a group report. Each action fills ViewBag with option strings from QueryApp and,
 * where an id is given, loads the camp through CampRepository and maps it to CampDto for the view.
 * Eval, Portrait and GeneratePortrait share one pattern: with no id they render the shared
 * "_Select" view with a camp chooser, and with an id they load the camp and its groups. Report is
 * the one action open to anonymous callers, and it reads a group report from PortraitApp.
 */
using Abp.Auditing;
using Abp.Authorization;
using Abp.Domain.Repositories;
using Abp.Web.Mvc.Authorization;
using CalrivexZero.ToolCommon.StringModel;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.WebPages;
using GartaRix.BaseSystem.Query;
using GartaRix.CommonManager.MqttClient;
using GartaRix.TrainingCamp;
using GartaRix.TrainingCamp.Dto;
using GartaRix.TrainingCampGroup.Dto;
using GartaRix.TrainingPortrait;
using GartaRix.TrainingPortrait.Dto;
using GartaRix.Views.Shared.Camp;

namespace GartaRix.Controllers
{
    /// <summary>
    /// Every action skips ABP auditing and needs an authorized user unless it overrides this, as
    /// Report does.
    /// </summary>
    [DisableAuditing, AbpMvcAuthorize]
    public class TrainController : CalrivexControllerBase
    {
        private readonly GartaRixMsgClientManager GartaRixClient;

        /// <summary>
        /// Dependencies are kept on get-only members, and CacheManager is a base-class member set
        /// here.
        /// </summary>
        public TrainController(Abp.Runtime.Caching.ICacheManager cacheManager,
            QueryAppService queryApp,
            GartaRixMsgClientManager gartaRixClient,
            IRepository<CampInfo, string> campRepository,
            PortraitAppService portraitApp) : base(null)
        {
            QueryApp = queryApp;
            GartaRixClient = gartaRixClient;
            CampRepository = campRepository;
            PortraitApp = portraitApp;

            CacheManager = cacheManager;
        }

        protected QueryAppService QueryApp { get; }

        protected PortraitAppService PortraitApp { get; }

        protected IRepository<CampInfo, string> CampRepository { get; }

        #region 培训营

        [AbpMvcAuthorize]
        public async Task<ActionResult> Camp()
        {
            // Options for every camp state, while AutidState below is limited to the UnAuthorize
            // and Auditing states.
            ViewBag.State = await QueryApp.GetCampStateSelectStr();
            // Filter values are passed as strings of the enum's integer values.
            ViewBag.AutidState = await QueryApp.GetCampStateSelectStr(new string[] { EnumHelper.ToInt(CampState.UnAuthorize).ToString(), EnumHelper.ToInt(CampState.Auditing).ToString() });
            ViewBag.SthHelp = await QueryApp.GetStuHelpSelectStr();
            return View();
        }

        #endregion 培训营

        #region 培训营分组

        [AbpMvcAuthorize]
        public async Task<ActionResult> CampGroup(string id)
        {
            // The WebPages IsEmpty extension is true for both null and an empty string.
            if (id.IsEmpty())
                CheckErrors("未发现培训营编号，请检查后再试！");

            // The camp number is handed to the view, which uses it to scope its group requests.
            ViewBag.CampNo = id;
            ViewBag.State = await QueryApp.GetCampGroupStateSelectStr();

            return View();
        }

        #endregion 培训营分组

        #region 培训营附件

        [AbpMvcAuthorize]
        public async Task<ActionResult> CampAttach(string id)
        {
            if (id.IsEmpty())
                CheckErrors("未发现培训营编号，请检查后再试！");

            // FirstOrDefaultAsync yields null when no camp has this Id, and the next check handles
            // that case.
            var camp = await CampRepository.FirstOrDefaultAsync(a => a.Id == id);
            if (camp == null)
            {
                CheckErrors("未查询到编号为" + id + "的培训营！");
                // If CheckErrors returns, null is returned so no view is built without a camp.
                return null;
            }
            ViewBag.CampNo = id;
            // The camp's package number goes to the view together with the question options.
            ViewBag.PackageNo = camp.PackageNo;
            ViewBag.PhoneQuestion = await QueryApp.GetQuestionsSelectStr();

            return View();
        }

        #endregion 培训营附件

        #region 演练评估

        [AbpMvcAuthorize]
        public async Task<ActionResult> Eval(string id)
        {
            // With no camp chosen, a chooser page is shown instead, and its PageUrl points back to
            // this action.
            if (id.IsEmpty())
            {
                ViewBag.Select = new SelectCampModel
                {
                    HasGroup = false,
                    PageTitle = "选择培训营-演练培训营评估",
                    PageUrl = "/Train/Eval",
                    CampSelect = await QueryApp.GetCampSelectStr(new int[2] { EnumHelper.ToInt(CampState.Training), EnumHelper.ToInt(CampState.Conclude) })
                };

                return View("_Select");
            }

            var data = await CampRepository.FirstOrDefaultAsync(a => a.Id == id);
            if (data == null)
                CheckErrors("未查询到编号为" + id + "的培训营！");

            ViewBag.CampNo = id;
            // The entity is mapped to CampDto so the view gets the DTO shape, not the entity.
            ViewBag.Camp = ObjectMapper.Map<CampDto>(data);
            ViewBag.Groups = await QueryApp.GetCampGroups(id);
            ViewBag.CampState = await QueryApp.GetCampStateSelectStr();
            ViewBag.GroupState = await QueryApp.GetCampGroupStateSelectStr();
            return View();
        }

        #endregion 演练评估

        #region 演练画像

        [AbpMvcAuthorize]
        public async Task<ActionResult> Portrait(string id)
        {
            if (id.IsEmpty())
            {
                ViewBag.Select = new SelectCampModel
                {
                    HasGroup = false,
                    PageTitle = "选择培训营-演练培训营画像",
                    PageUrl = "/Train/Portrait",
                    CampSelect = await QueryApp.GetCampSelectStr(new int[] { EnumHelper.ToInt(CampState.TrainHasFinished) })
                };
                return View("_Select");
            }

            var data = await CampRepository.FirstOrDefaultAsync(a => a.Id == id);
            if (data == null)
                CheckErrors("未查询到编号为" + id + "的培训营！");

            ViewBag.CampNo = id;
            ViewBag.Camp = ObjectMapper.Map<CampDto>(data);
            // Portrait and GeneratePortrait render the same "Portrait" view, and this flag picks
            // read-only (false) or editing (true).
            ViewBag.IsEdit = false;
            ViewBag.Groups = await QueryApp.GetCampGroups(id);
            ViewBag.CampState = await QueryApp.GetCampStateSelectStr();
            ViewBag.GroupState = await QueryApp.GetCampGroupStateSelectStr();
            return View();
        }

        #endregion 演练画像

        #region 演练画像-生成

        [AbpMvcAuthorize]
        public async Task<ActionResult> GeneratePortrait(string id)
        {
            if (id.IsEmpty())
            {
                ViewBag.Select = new SelectCampModel
                {
                    HasGroup = false,
                    PageTitle = "选择培训营-演练培训营画像",
                    PageUrl = "/Train/GeneratePortrait",
                    CampSelect = await QueryApp.GetCampSelectStr(new int[] { EnumHelper.ToInt(CampState.Training), EnumHelper.ToInt(CampState.Conclude) })
                };
                return View("_Select");
            }

            var data = await CampRepository.FirstOrDefaultAsync(a => a.Id == id);
            if (data == null)
                CheckErrors("未查询到编号为" + id + "的培训营！");

            ViewBag.CampNo = id;
            ViewBag.Camp = ObjectMapper.Map<CampDto>(data);
            ViewBag.IsEdit = true;
            ViewBag.Groups = await QueryApp.GetCampGroups(id);
            ViewBag.CampState = await QueryApp.GetCampStateSelectStr();
            ViewBag.GroupState = await QueryApp.GetCampGroupStateSelectStr();
            // The view name is given explicitly because it differs from the action name.
            return View("Portrait");
        }

        #endregion 演练画像-生成

        #region 演练画像-报道模式

        /// <summary>
        /// Both the ABP and the MVC anonymous attributes are applied so neither authorization layer
        /// blocks this action.
        /// </summary>
        [AbpAllowAnonymous]
        [System.Web.Mvc.AllowAnonymous]
        public async Task<ActionResult> Report(string id)
        {
            // Here id is a group number, not a camp number.
            if (string.IsNullOrEmpty(id)) CheckErrors("分组编号不能为空！");
            GroupReportDto groupReport = await PortraitApp.GetGroupReportBase(id);    //获取参训信息
            if (groupReport == null) CheckErrors("未查询到演练！");
            // The report DTO is passed as the view's model rather than through ViewBag.
            return View(groupReport);
        }

        #endregion 演练画像-报道模式
    }
}
