/*
 * MVC action filter that writes one SysLog row for each timed action call. OnActionExecuting
 * stores a stopwatch in the request's Items. OnActionExecuted reads it back, and skips child
 * actions and requests with no stopwatch. The row records the tenant, user, the attribute's name
 * and description, controller/action, elapsed time, client address, user agent and any exception
 * message. It is inserted through a container-resolved repository in its own unit of work.
 */
using System;
using System.Diagnostics;
using System.Web.Mvc;
using Abp.Dependency;
using Abp.Domain.Repositories;
using Abp.Domain.Uow;
using CalrivexZero.Authorization.Base.SystemInfo;
using CalrivexZero.Runtime.Session;

namespace CalrivexZero.Auditing
{
    /// <summary>
    /// 记录操作日志：标记的 Action 每调用一次写一条 Sys_AuditLogs（Action 上的覆盖控制器上的）
    /// </summary>
    public class AuditLogAttribute : ActionFilterAttribute
    {
        /// <summary>
        /// The key is shared by both overrides. The stopwatch lives in HttpContext.Items, so each
        /// request gets its own timer.
        /// </summary>
        private const string WatchKey = "CalrivexZero.AuditLog.Watch";

        public AuditLogAttribute(string name, string desc = "")
        {
            Name = name;
            Desc = desc;
        }

        /// <summary>日志名称</summary>
        public string Name { get; }

        /// <summary>日志描述</summary>
        public string Desc { get; }

        public override void OnActionExecuting(ActionExecutingContext filterContext)
        {
            // Timing starts just before the action body and covers only the action, not result
            // rendering.
            filterContext.HttpContext.Items[WatchKey] = Stopwatch.StartNew();
        }

        public override void OnActionExecuted(ActionExecutedContext filterContext)
        {
            var watch = filterContext.HttpContext.Items[WatchKey] as Stopwatch;
            // Child actions and calls whose executing step never ran produce no log row.
            if (watch == null || filterContext.IsChildAction)
            {
                return;
            }
            // Removing the entry stops a later read of this key in the same request from finding
            // the old stopwatch.
            filterContext.HttpContext.Items.Remove(WatchKey);
            // Attribute instances are created by MVC, not by the container, so dependencies are
            // resolved from the static IocManager.
            var session = IocManager.Instance.Resolve<ICalrivexSession>();
            var request = filterContext.HttpContext.Request;
            // The log row is committed in its own unit of work.
            using (var uow = IocManager.Instance.Resolve<IUnitOfWorkManager>().Begin())
            {
                // A missing tenant is stored as 0. Parameters holds the attribute's Desc, and
                // Exception stays null when the action succeeded.
                IocManager.Instance.Resolve<IRepository<SysLog, long>>().Insert(new SysLog
                {
                    TenantId = session.TenantId ?? 0,
                    UserId = session.UserId,
                    ServiceName = Name,
                    MethodName = filterContext.ActionDescriptor.ControllerDescriptor.ControllerName + "/" + filterContext.ActionDescriptor.ActionName,
                    Parameters = Desc,
                    ExecutionTime = DateTime.Now,
                    ExecutionDuration = (int)watch.ElapsedMilliseconds,
                    ClientIpAddress = request.UserHostAddress,
                    BrowserInfo = request.UserAgent,
                    Exception = filterContext.Exception?.Message
                });
                uow.Complete();
            }
        }
    }
}
