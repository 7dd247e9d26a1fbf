/*
 * Renders the phone question page for signed-in users, and the constructor stores the injected
 * cache manager in the inherited CacheManager property, as the answer controller does.
 */
using System;
using System.Web;
using System.Web.Mvc;
using Abp.Configuration;
using Abp.Runtime.Caching;
using Abp.Domain.Repositories;
using Abp.Web.Mvc.Authorization;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    public class PhoneQuestionController : CalrivexControllerBase
    {

        public PhoneQuestionController(ICacheManager cacheManager)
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
