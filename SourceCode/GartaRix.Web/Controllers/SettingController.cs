/*
 * Provides two admin actions, each behind its own permission: reloading localization dictionaries
 * from XML providers and clearing caches. LangRefresh walks the configured localization sources.
 * For the "CalrivexZero" source it refreshes each matching XML dictionary provider and merges the
 * reloaded dictionaries into the source. CacheRefresh clears either one named cache or all of
 * them. Both return a success AjaxResponse that may be fetched with GET.
 */
using System.Threading.Tasks;
using System.Linq;
using Abp.Configuration.Startup;
using Abp.Runtime.Caching;
using Abp.Web.Models;
using System.Web.Mvc;
using Abp.Localization.Dictionaries;
using Abp.Localization.Sources;
using HttpPostAttribute = System.Web.Http.HttpPostAttribute;
using CalrivexZero.Auditing;
using GartaRix.Localization;
using CalrivexZero.ToolCommon.LogHelpers;
using Abp.Web.Mvc.Authorization;

namespace GartaRix.Controllers
{
    [AbpMvcAuthorize]
    [AuditLog("系统配置")]
    public class SettingController : CalrivexControllerBase
    {
        /// <summary>
        /// Holds the localization sources and their registered extensions, which LangRefresh walks.
        /// </summary>
        private ILocalizationConfiguration Configuration { get; }
        public SettingController(
            ILocalizationConfiguration configuration,
            ICacheManager cacheManager
           )
            : base(cacheManager)
        {
            Configuration = configuration;
        }

        [AbpMvcAuthorize("Pages.UserSysSetting.RefreshLang")]
        [AuditLog("刷新语言包")]
        public ActionResult LangRefresh()
        {
            foreach (var source in Configuration.Sources)
            {
                // Every other source is skipped before logging, so only this one source is ever
                // refreshed.
                if (source.Name != "CalrivexZero") continue;
                var myDicSource = source as IDictionaryBasedLocalizationSource;
                if (myDicSource != null)
                {
                    var src = source;
                    // Only extensions registered for this source name are considered, and the
                    // filtered list is materialized before the loop.
                    foreach (var ext in Configuration.Sources.Extensions.Where(e => e.SourceName == src.Name).ToList())
                    {
                        var iwbXmlProvider = ext.DictionaryProvider as IwbXmlFileLocalizationDictionaryProvider;
                        if (iwbXmlProvider != null)
                        {
                            // The provider reloads its dictionaries first, so Extend below merges
                            // the fresh contents into the source.
                            iwbXmlProvider.Refresh(myDicSource.Name);
                            foreach (var dic in iwbXmlProvider.Dictionaries.Values)
                            {
                                myDicSource.Extend(dic);
                            }
                        }
                    }
                }
                // This log line runs even when the source is not dictionary-based and nothing was
                // refreshed.
                LogHelper.LogDebug(this, "Refreshed localization source: " + source.Name);
            }
            return Json(new AjaxResponse(true), JsonRequestBehavior.AllowGet);
        }


        [AbpMvcAuthorize("Pages.UserSysSetting.RefreshCache")]
        [AuditLog("刷新缓存")]
        public async Task<ActionResult> CacheRefresh(string id)
        {
            // A null or empty id clears every cache; otherwise only the cache with that name is
            // cleared.
            if (string.IsNullOrEmpty(id))
            {
                var caches = CacheManager.GetAllCaches();
                foreach (var cache in caches)
                {
                    await cache.ClearAsync();
                }
            }
            else
            {
                var cache = CacheManager.GetCache(id);
                if (cache != null)
                {
                    await cache.ClearAsync();
                }
            }

            return Json(new AjaxResponse(true), JsonRequestBehavior.AllowGet);
        }
    }
}
