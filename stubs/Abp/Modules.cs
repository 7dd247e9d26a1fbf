// Stand-in for ASP.NET Boilerplate's module system (Abp.Modules): modules, DependsOn and the bootstrapper
// that starts them in dependency order on Castle.Windsor.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Domain.Uow;

namespace Abp.Configuration.Startup
{
    using System.Collections.Generic;

    public interface IAbpStartupConfiguration
    {
        string DefaultNameOrConnectionString { get; set; }

        /// <summary>设置的默认值（数据库中没有时使用）</summary>
        IDictionary<string, string> SettingDefaults { get; }

        IMultiTenancyConfig MultiTenancy { get; }

        ILocalizationConfiguration Localization { get; }
    }

    public class AbpStartupConfiguration : IAbpStartupConfiguration
    {
        public string DefaultNameOrConnectionString { get; set; }

        public IDictionary<string, string> SettingDefaults { get; } = new Dictionary<string, string>();

        public IMultiTenancyConfig MultiTenancy { get; } = new MultiTenancyConfig();

        public ILocalizationConfiguration Localization { get; } = new LocalizationConfiguration();
    }
}

namespace Abp.Modules
{
    [AttributeUsage(AttributeTargets.Class)]
    public class DependsOnAttribute : Attribute
    {
        public DependsOnAttribute(params Type[] dependedModuleTypes)
        {
            DependedModuleTypes = dependedModuleTypes;
        }

        public Type[] DependedModuleTypes { get; }
    }

    public abstract class AbpModule
    {
        protected internal IIocManager IocManager { get; internal set; }

        protected internal IAbpStartupConfiguration Configuration { get; internal set; }

        public virtual void PreInitialize()
        {
        }

        public virtual void Initialize()
        {
        }

        public virtual void PostInitialize()
        {
        }
    }
}

namespace Abp
{
    using Abp.Modules;

    /// <summary>
    /// 按依赖顺序启动模块
    /// </summary>
    public class AbpBootstrapper : IDisposable
    {
        private readonly Type _startupModule;
        private List<AbpModule> _modules = new List<AbpModule>();

        private AbpBootstrapper(Type startupModule)
        {
            _startupModule = startupModule;
            IocManager = new IocManager();
        }

        public IIocManager IocManager { get; }

        public static AbpBootstrapper Create<TStartupModule>() where TStartupModule : AbpModule
        {
            return new AbpBootstrapper(typeof(TStartupModule));
        }

        public virtual void Initialize()
        {
            var configuration = new AbpStartupConfiguration();
            IocManager.IocContainer.Register(
                Castle.MicroKernel.Registration.Component.For<IAbpStartupConfiguration>().Instance(configuration),
                Castle.MicroKernel.Registration.Component.For<IMultiTenancyConfig>().Instance(configuration.MultiTenancy),
                Castle.MicroKernel.Registration.Component.For<ILocalizationConfiguration>().Instance(configuration.Localization),
                Castle.MicroKernel.Registration.Component.For<IUnitOfWorkManager>().ImplementedBy<UnitOfWorkManager>().LifestyleSingleton());
            IocManager.RegisterAssemblyByConvention(typeof(AbpBootstrapper).Assembly);
            // Unlike ABP, no AbpKernelModule is placed ahead of the startup module's dependencies.
            foreach (var type in SortByDependency(_startupModule))
            {
                var module = (AbpModule)Activator.CreateInstance(type);
                module.IocManager = IocManager;
                module.Configuration = configuration;
                _modules.Add(module);
            }
            _modules.ForEach(m => m.PreInitialize());
            _modules.ForEach(m => m.Initialize());
            _modules.ForEach(m => m.PostInitialize());
            IocManager.Resolve<Localization.ILocalizationManager>().Initialize();
        }

        /// <summary>
        /// Each type is added depth first, after everything it depends on, and at most once, so if
        /// A depends on B the order is B, A. ABP also rejects circular DependsOn chains with an
        /// exception, and this sort has no such check.
        /// </summary>
        private static List<Type> SortByDependency(Type moduleType, List<Type> sorted = null)
        {
            sorted = sorted ?? new List<Type>();
            if (sorted.Contains(moduleType)) return sorted;
            foreach (var depended in moduleType.GetCustomAttributes<DependsOnAttribute>(true).SelectMany(a => a.DependedModuleTypes))
            {
                SortByDependency(depended, sorted);
            }
            sorted.Add(moduleType);
            return sorted;
        }

        /// <summary>
        /// No module gets a Shutdown call here, whereas ABP's bootstrapper shuts modules down in
        /// reverse order when it is disposed.
        /// </summary>
        public void Dispose()
        {
            _modules.Clear();
            IocManager.Dispose();
        }
    }
}
