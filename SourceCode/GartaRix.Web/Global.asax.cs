/*
 * Starts and stops the web application. Application_Start configures log4net and boots ABP from
 * the web module, which pulls in the data and MVC modules and registers this assembly's
 * components. It then maps the default route. Application_End disposes the bootstrapper.
 */
using System;
using System.Web;
using System.Web.Mvc;
using System.Web.Routing;
using Abp;
using Abp.Modules;
using Abp.Web.Mvc.Controllers;

namespace GartaRix.Web
{
    /// <summary>
    /// 网站模块：依赖数据模块和 MVC 模块，注册本程序集的控制器和服务
    /// </summary>
    [DependsOn(typeof(GartaRixDataModule), typeof(AbpWebMvcModule))]
    public class GartaRixWebModule : AbpModule
    {
        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(typeof(GartaRixWebModule).Assembly);
        }
    }

    public class MvcApplication : HttpApplication
    {
        /// <summary>
        /// Static, so the single bootstrapper outlives the many HttpApplication instances that
        /// ASP.NET creates.
        /// </summary>
        private static AbpBootstrapper _bootstrapper;

        protected void Application_Start()
        {
            log4net.Config.BasicConfigurator.Configure();
            _bootstrapper = AbpBootstrapper.Create<GartaRixWebModule>();
            _bootstrapper.Initialize();
            RouteTable.Routes.IgnoreRoute("{resource}.axd/{*pathInfo}");
            RouteTable.Routes.MapRoute("Default", "{controller}/{action}/{id}",
                new { controller = "Home", action = "Index", id = UrlParameter.Optional });
        }

        protected void Application_End()
        {
            // The null-conditional covers an application end reached without a successful start.
            _bootstrapper?.Dispose();
        }
    }
}
