/*
 * Renders the phone answer page for signed-in users, and the constructor keeps the injected cache
 * manager in the inherited CacheManager property.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Abp.Configuration;
using Abp.Runtime.Caching;
using Abp.Web.Mvc.Authorization;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    public class PhoneAnswerController : CalrivexControllerBase
    {

        public PhoneAnswerController(ICacheManager cacheManager)
        {
            CacheManager = cacheManager;
        }

        [AbpMvcAuthorize]
        public ActionResult Index()
        {
            return View();
        }

    }
}
