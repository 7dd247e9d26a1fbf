/*
 * Action filter that, before each decorated action runs, adds an Access-Control-Allow-Origin
 * header allowing any origin.
 */
using System.Web.Mvc;

namespace GartaRix.Controllers
{
    /// <summary>
    /// 允许其他来源的页面访问（大屏嵌入）
    /// </summary>
    public class AccessOriginalAttribute : ActionFilterAttribute
    {
        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            filterContext.HttpContext.Response.AppendHeader("Access-Control-Allow-Origin", "*");
        }
    }
}
