/*
 * Serves authorized MVC pages for basic settings and question-and-answer parameters. Most actions
 * just render their view. PortraitRemark, PhoneQuestion and PhoneAnswer first ask QueryAppService
 * for option strings and put them in ViewBag for the view to use.
 */
using Abp.Runtime.Caching;
using Abp.Web.Mvc.Authorization;
using System.Threading.Tasks;
using System.Web.Mvc;
using GartaRix.BaseSystem.Query;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    public class BasicController : CalrivexControllerBase
    {
        public BasicController
        (
             ICacheManager cacheManager,
             QueryAppService queryApp
            ) : base(null)
        {
            QueryApp = queryApp;
            // The base constructor is given null, and the injected cache manager is assigned to
            // CacheManager here afterwards.
            CacheManager = cacheManager;
        }

        #region 属性
        protected QueryAppService QueryApp { get; }

        #endregion

        #region 基础设置
        [AbpMvcAuthorize]
        public ActionResult GroupRole()
        {
            return View();
        }

        [AbpMvcAuthorize]
        public ActionResult Role()
        {
            return View();
        }

        [AbpMvcAuthorize]
        public async Task<ActionResult> PortraitRemark()
        {
            ViewBag.RemarkType = await QueryApp.GetPortraitRemarkTypeSelectStr();
            return View();
        }
        #endregion

        #region 问答服务参数设置
        [AbpMvcAuthorize]
        public async Task<ActionResult> PhoneQuestion()
        {
            // Both option strings are awaited one after the other, so the view renders only after
            // both are loaded.
            ViewBag.QuestionType = await QueryApp.GetQuestionTypeSelectStr();
            ViewBag.AnswerType = await QueryApp.GetAnswerTypeSelectStr();
            return View();
        }

        [AbpMvcAuthorize]
        public async Task<ActionResult> PhoneAnswer()
        {
            ViewBag.AnswerType = await QueryApp.GetAnswerTypeSelectStr();
            return View();
        }

        [AbpMvcAuthorize]
        public ActionResult StudentHelp()
        {
            return View();
        }
        #endregion
    }
}
