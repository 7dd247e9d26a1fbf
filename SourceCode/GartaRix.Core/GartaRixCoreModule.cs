/*
 * Configures the core ABP module. PreInitialize turns on multitenancy, sets the default UI theme,
 * adds Simplified Chinese and the CalrivexZero localization source, and extends that source with
 * XML files when their folder exists. Initialize registers this assembly by convention and binds
 * both session interfaces to CalrivexSession<User>.
 */
using System;
using System.IO;
using System.Reflection;
using Abp.Localization;
using Abp.Localization.Dictionaries;
using Abp.Modules;
using Abp.Runtime.Session;
using CalrivexZero;
using CalrivexZero.Runtime.Session;
using Castle.MicroKernel.Registration;
using GartaRix.Authorization.Users;
using GartaRix.BaseSystem.Configuration.Ui;

namespace GartaRix
{
    /// <summary>
    /// 核心模块：注册实体、领域服务和 CalrivexZero 的基础服务
    /// </summary>
    [DependsOn(typeof(CalrivexZeroEfModule))]
    public class GartaRixCoreModule : AbpModule
    {
        public override void PreInitialize()
        {
            Configuration.MultiTenancy.IsEnabled = true;
            Configuration.SettingDefaults[UiThemes.SettingName] = "red";
            Configuration.Localization.Languages.Add(new LanguageInfo("zh-Hans", "简体中文", true));
            Configuration.Localization.Sources.Add(new DictionaryBasedLocalizationSource("CalrivexZero"));
            var localizationDirectory = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Localization", "SourceFiles");
            // Without a Localization/SourceFiles folder under the base directory, the CalrivexZero
            // source gets no texts from files.
            if (Directory.Exists(localizationDirectory))
            {
                Configuration.Localization.Sources.Extensions.Add(new Abp.Localization.Sources.LocalizationSourceExtensionInfo(
                    "CalrivexZero", new Localization.IwbXmlFileLocalizationDictionaryProvider(localizationDirectory, "Calrivex")));
            }
        }

        public override void Initialize()
        {
            IocManager.RegisterAssemblyByConvention(Assembly.GetExecutingAssembly());
            // The transient lifestyle gives each resolution a new session, so a session's cached
            // user lasts no longer than that one instance.
            IocManager.IocContainer.Register(Component.For<ICalrivexSession, IAbpSession>()
                .ImplementedBy<CalrivexSession<User>>().LifestyleTransient());
        }
    }
}
