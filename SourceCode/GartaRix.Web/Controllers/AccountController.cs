/*
 * Handles form login and logout against ABP's user and tenant repositories. POST Login looks up an
 * active user in the chosen tenant or the host and checks the password with ASP.NET Identity's
 * hasher. On success it writes the Forms authentication cookie by hand. Logout clears that cookie
 * and abandons the session.
 */
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Web.Mvc;
using System.Web.Security;
using Abp.Domain.Repositories;
using GartaRix.Authorization.Users;
using GartaRix.MultiTenancy;
using Microsoft.AspNet.Identity;

namespace GartaRix.Controllers
{
    /// <summary>
    /// 登录和退出
    /// </summary>
    public class AccountController : CalrivexControllerBase
    {
        public AccountController(IRepository<User, long> userRepository, IRepository<Tenant> tenantRepository)
        {
            UserRepository = userRepository;
            TenantRepository = tenantRepository;
        }

        private IRepository<User, long> UserRepository { get; }

        private IRepository<Tenant> TenantRepository { get; }

        public ActionResult Login(string returnUrl = "")
        {
            ViewBag.ReturnUrl = returnUrl;
            return View();
        }

        /// <summary>
        /// 租户名为空时登录宿主；成功后凭证的用户名为用户编号，UserData 为租户编号
        /// </summary>
        [HttpPost]
        public async Task<ActionResult> Login(string tenancyName, string userName, string password, string returnUrl = "")
        {
            int? tenantId = null;
            if (!string.IsNullOrEmpty(tenancyName))
            {
                // An unknown or inactive tenancy name becomes -1 rather than null. The user lookup
                // then matches nobody instead of falling back to host users, whose TenantId is
                // null.
                tenantId = (await TenantRepository.FirstOrDefaultAsync(t => t.TenancyName == tenancyName && t.IsActive))?.Id ?? -1;
            }
            // When tenantId is null, EF6 turns this comparison into a null check, so only host
            // users match.
            var user = await UserRepository.FirstOrDefaultAsync(u => u.TenantId == tenantId && u.UserName == userName && u.IsActive);
            // A missing user and a wrong password get the same message and re-show the form.
            if (user == null || new PasswordHasher().VerifyHashedPassword(user.Password, password) != PasswordVerificationResult.Success)
            {
                ViewBag.ReturnUrl = returnUrl;
                ViewBag.TenancyName = tenancyName;
                ViewBag.ErrorMessage = "用户名或密码错误！";
                return View();
            }

            FormsAuthentication.Initialize();
            // Builds a non-persistent ticket, version 1, named with the user Id as text and
            // expiring after the configured forms timeout. UserData holds the tenant Id as text,
            // for example "3" for tenant 3, or "" for host users.
            var ticket = new FormsAuthenticationTicket(1, user.Id.ToString(), System.DateTime.Now, System.DateTime.Now.AddMinutes(FormsAuthentication.Timeout.TotalMinutes),
                false, user.TenantId?.ToString() ?? "");
            // HttpOnly keeps page scripts from reading the cookie. The cookie name and path come
            // from the forms configuration.
            Response.Cookies.Add(new HttpCookie(FormsAuthentication.FormsCookieName, FormsAuthentication.Encrypt(ticket)) { HttpOnly = true, Path = FormsAuthentication.FormsCookiePath });
            // Only local return URLs are followed. Any other value, including an empty one,
            // redirects to the site root.
            return Redirect(Url.IsLocalUrl(returnUrl) ? returnUrl : "/");
        }

        public ActionResult Logout()
        {
            FormsAuthentication.SignOut();
            // The null-conditional covers requests where Session is null, such as when session
            // state is turned off.
            Session?.Abandon();
            return RedirectToAction("Login");
        }
    }
}
