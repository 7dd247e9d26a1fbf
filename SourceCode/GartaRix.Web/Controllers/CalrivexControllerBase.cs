/*
 * Base class for the web controllers. Its constructor sets the CalrivexZero localization source
 * and null-object defaults for notifications, states and the session, so the public properties are
 * usable before any injection replaces them. The helpers turn an invalid model state, an error
 * string or a failed IdentityResult into a UserFriendlyException.
 */
using Abp.Auditing;
using Abp.Runtime.Caching;
using Abp.UI;
using Abp.Web.Mvc.Controllers;
using Microsoft.AspNet.Identity;
using CalrivexZero.IdentityFramework;
using CalrivexZero.Runtime.Session;
using GartaRix.CommonManager.Notifications;
using GartaRix.CommonManager.States;

namespace GartaRix.Controllers
{
    /// <summary>
    /// Derive all Controllers from this class.
    /// </summary>
    [DisableAuditing]
    public abstract class CalrivexControllerBase : AbpController
    {
        public INotificationManager NoticeManager { get; set; }
        public IStatesManager StatesManager { get; set; }
        public ICacheManager CacheManager { get; set; }
        public ICalrivexSession AbpSession { get; set; }

        protected CalrivexControllerBase(ICacheManager cacheManager = null)
        {
            LocalizationSourceName = "CalrivexZero";
            NoticeManager = NullNotificationManager.Instance;
            StatesManager = NullStatesManager.Instance;
            AbpSession = NullCalrivexSession.Instance;
            CacheManager = cacheManager;
        }

        protected virtual void CheckModelState()
        {
            if (!ModelState.IsValid)
            {
                throw new UserFriendlyException(L("FormIsNotValidMessage"));
            }
        }

        /// <summary>
        /// Throws unconditionally, so callers reach it only once an error has already been found.
        /// </summary>
        protected virtual void CheckErrors(string error)
        {
            throw new UserFriendlyException(error);
        }

        protected virtual void CheckErrors(IdentityResult identityResult)
        {
            identityResult.CheckErrors(LocalizationManager);
        }

        /// <summary>
        /// With isLocalization true, err is treated as a key in the CalrivexZero localization
        /// source; with false, the text is shown unchanged.
        /// </summary>
        protected virtual void ThrowError(string err, bool isLocalization = true)
        {
            CheckErrors(isLocalization ? L(err) : err);
        }
    }
}
