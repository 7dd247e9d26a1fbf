/*
 * Turns a failed ASP.NET Identity result into one user-friendly exception. Its message joins every
 * error, each one localized through the CalrivexZero source when a translation exists.
 */
using System.Linq;
using Abp.Localization;
using Abp.UI;
using Microsoft.AspNet.Identity;

namespace CalrivexZero.IdentityFramework
{
    public static class IdentityResultExtensions
    {
        /// <summary>
        /// 操作失败时把错误（可本地化）作为用户可见的错误抛出
        /// </summary>
        public static void CheckErrors(this IdentityResult identityResult, ILocalizationManager localizationManager)
        {
            if (identityResult.Succeeded)
            {
                return;
            }
            var source = localizationManager.GetSource("CalrivexZero");
            throw new UserFriendlyException(string.Join(" ", identityResult.Errors.Select(e =>
            {
                var text = source.GetString(e);
                // A lookup that returns the error text wrapped in square brackets is treated as
                // untranslated, so the raw error text is kept.
                return text == "[" + e + "]" ? e : text;
            })));
        }
    }
}
