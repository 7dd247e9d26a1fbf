/*
 * Starts an external login by issuing an OWIN authentication challenge for the named provider,
 * with the redirect URI set in the authentication properties.
 */
using Microsoft.Owin.Security;
using System.Web;
using System.Web.Mvc;

namespace GartaRix.Controllers.Results
{
    public class ChallengeResult : HttpUnauthorizedResult
    {
        public ChallengeResult(string provider, string redirectUri) : this(provider, redirectUri, null) { }

        public ChallengeResult(string provider, string redirectUri, string userId)
        {
            LoginProvider = provider;
            RedirectUri = redirectUri;
            UserId = userId;
        }

        public string LoginProvider { get; set; }
        public string RedirectUri { get; set; }
        public string UserId { get; set; }

        /// <summary>
        /// The base ExecuteResult is not called, so the response is left to the OWIN middleware
        /// that picks up the challenge.
        /// </summary>
        public override void ExecuteResult(ControllerContext context)
        {
            var properties = new AuthenticationProperties { RedirectUri = RedirectUri };
            // The user id is added under XsrfId only when given, and the two-argument constructor
            // passes null.
            if (UserId != null)
            {
                properties.Dictionary["XsrfId"] = UserId;
            }
            context.HttpContext.GetOwinContext().Authentication.Challenge(properties, LoginProvider);
        }
    }
}
