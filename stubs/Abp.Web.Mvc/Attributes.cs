// Stand-in for ASP.NET Boilerplate's MVC attributes and the AJAX response shape (Abp.Auditing, Abp.Web.Models,
// Abp.Web.Security.AntiForgery, Abp.Web.Mvc.Authorization).
using System;
using System.Linq;
using System.Reflection;
using System.Web.Mvc;
using System.Web.Security;
using Abp.Authorization;
using Abp.Dependency;

namespace Abp.Auditing
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DisableAuditingAttribute : Attribute
    {
    }
}

namespace Abp.Web.Security.AntiForgery
{
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class DisableAbpAntiForgeryTokenValidationAttribute : Attribute
    {
    }
}

namespace Abp.Web.Models
{
    /// <summary>是否把结果包装为 AjaxResponse（这里的 Json 结果本就不包装）</summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class WrapResultAttribute : Attribute
    {
        /// <summary>
        /// In this stub both arguments are ignored and stored nowhere. ABP's attribute keeps them
        /// as its WrapOnSuccess and WrapOnError properties.
        /// </summary>
        public WrapResultAttribute(bool wrapOnSuccess = true, bool wrapOnError = true)
        {
        }
    }

    public class DontWrapResultAttribute : WrapResultAttribute
    {
        public DontWrapResultAttribute()
            : base(false, false)
        {
        }
    }

    public class ErrorInfo
    {
        public string Message { get; set; }

        public string Details { get; set; }
    }

    public class AjaxResponse
    {
        public AjaxResponse(bool success)
        {
            Success = success;
        }

        public AjaxResponse(object result)
        {
            Result = result;
            Success = true;
        }

        public AjaxResponse(ErrorInfo error, bool unAuthorizedRequest = false)
        {
            Error = error;
            UnAuthorizedRequest = unAuthorizedRequest;
        }

        public object Result { get; set; }

        public bool Success { get; set; }

        public ErrorInfo Error { get; set; }

        public bool UnAuthorizedRequest { get; set; }
    }
}

namespace Abp.Web.Mvc.Authorization
{
    /// <summary>
    /// 未登录转到登录页；登录后检查所需权限（任一即可）
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method, AllowMultiple = true)]
    public class AbpMvcAuthorizeAttribute : FilterAttribute, IAuthorizationFilter
    {
        /// <summary>
        /// This stub grants access when any one listed permission is held and offers no
        /// RequireAllPermissions switch. ABP's attribute has that switch to demand every
        /// permission.
        /// </summary>
        public AbpMvcAuthorizeAttribute(params string[] permissions)
        {
            Permissions = permissions;
        }

        public string[] Permissions { get; }

        public void OnAuthorization(AuthorizationContext filterContext)
        {
            if (IsAnonymous(filterContext.ActionDescriptor) || IsAnonymous(filterContext.ActionDescriptor.ControllerDescriptor))
            {
                return;
            }
            var request = filterContext.HttpContext.Request;
            if (filterContext.HttpContext.User?.Identity?.IsAuthenticated != true)
            {
                filterContext.Result = new RedirectResult(FormsAuthentication.LoginUrl + "?ReturnUrl=" + Uri.EscapeDataString(request.RawUrl));
                return;
            }
            if (Permissions.Length == 0)
            {
                return;
            }
            var checker = IocManager.Instance.Resolve<IPermissionChecker>();
            if (!Permissions.Any(checker.IsGranted))
            {
                filterContext.Result = new HttpStatusCodeResult(403, "Required permissions are not granted: " + string.Join(", ", Permissions));
            }
        }

        private static bool IsAnonymous(ICustomAttributeProvider provider)
        {
            return provider.IsDefined(typeof(AbpAllowAnonymousAttribute), true) || provider.IsDefined(typeof(AllowAnonymousAttribute), true);
        }
    }
}
