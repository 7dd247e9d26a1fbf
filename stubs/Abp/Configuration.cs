// Stand-in for ASP.NET Boilerplate's settings and startup configuration (Abp.Configuration,
// Abp.Configuration.Startup): the interfaces that GartaRix calls; GartaRix implements the setting store.
using System.Collections.Generic;
using System.Threading.Tasks;
using Abp.Localization;
using Abp.Localization.Sources;

namespace Abp.Configuration
{
    public interface ISettingManager
    {
        string GetSettingValue(string name);

        Task<string> GetSettingValueAsync(string name);
    }
}

namespace Abp.Configuration.Startup
{
    public interface IMultiTenancyConfig
    {
        bool IsEnabled { get; set; }
    }

    public interface ILocalizationConfiguration
    {
        ILocalizationSourceList Sources { get; }

        List<LanguageInfo> Languages { get; }
    }

    public class MultiTenancyConfig : IMultiTenancyConfig
    {
        public bool IsEnabled { get; set; }
    }

    public class LocalizationConfiguration : ILocalizationConfiguration
    {
        public ILocalizationSourceList Sources { get; } = new LocalizationSourceList();

        public List<LanguageInfo> Languages { get; } = new List<LanguageInfo>();
    }
}
