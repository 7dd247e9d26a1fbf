// Stand-in for Microsoft.Owin's authentication manager (the external sign-in service): Challenge answers 401 and
// keeps the challenge (authentication types and properties) in the request, where the response can be read.
using System.Collections.Generic;
using System.Web;

namespace Microsoft.Owin.Security
{
    public class AuthenticationProperties
    {
        public IDictionary<string, string> Dictionary { get; } = new Dictionary<string, string>();

        public string RedirectUri { get; set; }
    }

    public class AuthenticationResponseChallenge
    {
        public AuthenticationResponseChallenge(string[] authenticationTypes, AuthenticationProperties properties)
        {
            AuthenticationTypes = authenticationTypes;
            Properties = properties;
        }

        public string[] AuthenticationTypes { get; }

        public AuthenticationProperties Properties { get; }
    }

    public interface IAuthenticationManager
    {
        AuthenticationResponseChallenge AuthenticationResponseChallenge { get; }

        void Challenge(AuthenticationProperties properties, params string[] authenticationTypes);
    }
}

namespace Microsoft.Owin
{
    using Microsoft.Owin.Security;

    public interface IOwinContext
    {
        IAuthenticationManager Authentication { get; }
    }

    internal class SystemWebOwinContext : IOwinContext, IAuthenticationManager
    {
        private const string ChallengeKey = "owin.AuthenticationResponseChallenge";
        private readonly HttpContextBase _context;

        public SystemWebOwinContext(HttpContextBase context)
        {
            _context = context;
        }

        public IAuthenticationManager Authentication => this;

        public AuthenticationResponseChallenge AuthenticationResponseChallenge => _context.Items[ChallengeKey] as AuthenticationResponseChallenge;

        public void Challenge(AuthenticationProperties properties, params string[] authenticationTypes)
        {
            _context.Response.StatusCode = 401;
            _context.Items[ChallengeKey] = new AuthenticationResponseChallenge(authenticationTypes, properties);
        }
    }
}

namespace System.Web
{
    using Microsoft.Owin;

    public static class HttpContextBaseExtensions
    {
        /// <summary>
        /// This builds a new context over HttpContext.Items on every call. The real extension reads
        /// the OWIN environment from the request and throws InvalidOperationException when none is
        /// there.
        /// </summary>
        public static IOwinContext GetOwinContext(this HttpContextBase context)
        {
            return new SystemWebOwinContext(context);
        }
    }
}
