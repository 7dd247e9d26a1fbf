// Stand-in for ASP.NET Boilerplate's localization (Abp.Localization, .Sources, .Dictionaries):
// dictionary-based sources extended by dictionary providers, languages, and the manager that L() reads.
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using Abp.Configuration.Startup;
using Abp.Dependency;
using Abp.Localization.Dictionaries;
using Abp.Localization.Sources;

namespace Abp.Localization
{
    public class LanguageInfo
    {
        public LanguageInfo(string name, string displayName, bool isDefault = false, bool isDisabled = false)
        {
            Name = name;
            DisplayName = displayName;
            IsDefault = isDefault;
            IsDisabled = isDisabled;
        }

        public string Name { get; }

        public string DisplayName { get; }

        public bool IsDefault { get; }

        public bool IsDisabled { get; }
    }

    public interface ILanguageManager
    {
        LanguageInfo CurrentLanguage { get; }

        IReadOnlyList<LanguageInfo> GetLanguages();
    }

    public interface ILocalizationManager
    {
        ILocalizationSource GetSource(string name);

        void Initialize();
    }

    public class LanguageManager : ILanguageManager, ITransientDependency
    {
        private readonly ILocalizationConfiguration _configuration;

        public LanguageManager(ILocalizationConfiguration configuration)
        {
            _configuration = configuration;
        }

        /// <summary>当前界面语言，没有时取默认语言</summary>
        public LanguageInfo CurrentLanguage =>
            _configuration.Languages.FirstOrDefault(l => l.Name == CultureInfo.CurrentUICulture.Name)
            ?? _configuration.Languages.FirstOrDefault(l => l.IsDefault)
            ?? _configuration.Languages.FirstOrDefault();

        public IReadOnlyList<LanguageInfo> GetLanguages()
        {
            return _configuration.Languages;
        }
    }

    public class LocalizationManager : ILocalizationManager, ISingletonDependency
    {
        private readonly ILocalizationConfiguration _configuration;

        public LocalizationManager(ILocalizationConfiguration configuration)
        {
            _configuration = configuration;
        }

        public ILocalizationSource GetSource(string name)
        {
            // An unknown name makes First throw InvalidOperationException here, whereas ABP's
            // LocalizationManager throws its own AbpException naming the missing source.
            return _configuration.Sources.First(s => s.Name == name);
        }

        /// <summary>读入各资源及其扩展</summary>
        public void Initialize()
        {
            foreach (var source in _configuration.Sources)
            {
                source.Initialize(_configuration);
                var dictionarySource = source as IDictionaryBasedLocalizationSource;
                foreach (var extension in _configuration.Sources.Extensions.Where(e => e.SourceName == source.Name))
                {
                    extension.DictionaryProvider.Initialize(source.Name);
                    foreach (var dictionary in extension.DictionaryProvider.Dictionaries.Values)
                    {
                        dictionarySource?.Extend(dictionary);
                    }
                }
            }
        }
    }
}

namespace Abp.Localization.Sources
{
    public interface ILocalizationSource
    {
        string Name { get; }

        void Initialize(ILocalizationConfiguration configuration);

        string GetString(string name);
    }

    public class LocalizationSourceExtensionInfo
    {
        public LocalizationSourceExtensionInfo(string sourceName, ILocalizationDictionaryProvider dictionaryProvider)
        {
            SourceName = sourceName;
            DictionaryProvider = dictionaryProvider;
        }

        public string SourceName { get; }

        public ILocalizationDictionaryProvider DictionaryProvider { get; }
    }

    public interface ILocalizationSourceList : IList<ILocalizationSource>
    {
        IList<LocalizationSourceExtensionInfo> Extensions { get; }
    }

    public class LocalizationSourceList : List<ILocalizationSource>, ILocalizationSourceList
    {
        public IList<LocalizationSourceExtensionInfo> Extensions { get; } = new List<LocalizationSourceExtensionInfo>();
    }
}

namespace Abp.Localization.Dictionaries
{
    public interface ILocalizationDictionary
    {
        string CultureName { get; }

        IDictionary<string, string> Texts { get; }
    }

    public class LocalizationDictionary : ILocalizationDictionary
    {
        public LocalizationDictionary(string cultureName)
        {
            CultureName = cultureName;
        }

        public string CultureName { get; }

        public IDictionary<string, string> Texts { get; } = new Dictionary<string, string>();
    }

    public interface ILocalizationDictionaryProvider
    {
        IDictionary<string, ILocalizationDictionary> Dictionaries { get; }

        void Initialize(string sourceName);
    }

    public interface IDictionaryBasedLocalizationSource : ILocalizationSource
    {
        void Extend(ILocalizationDictionary dictionary);
    }

    /// <summary>
    /// 按语言保存文字；找不到当前语言时取默认语言，都没有时返回 [name]
    /// </summary>
    public class DictionaryBasedLocalizationSource : IDictionaryBasedLocalizationSource
    {
        private readonly Dictionary<string, Dictionary<string, string>> _texts = new Dictionary<string, Dictionary<string, string>>();
        private ILocalizationConfiguration _configuration;

        public DictionaryBasedLocalizationSource(string name)
        {
            Name = name;
        }

        public string Name { get; }

        public void Initialize(ILocalizationConfiguration configuration)
        {
            _configuration = configuration;
        }

        public void Extend(ILocalizationDictionary dictionary)
        {
            lock (_texts)
            {
                if (!_texts.TryGetValue(dictionary.CultureName, out var texts))
                {
                    _texts[dictionary.CultureName] = texts = new Dictionary<string, string>();
                }
                foreach (var text in dictionary.Texts)
                {
                    texts[text.Key] = text.Value;
                }
            }
        }

        public string GetString(string name)
        {
            var defaultName = _configuration?.Languages.FirstOrDefault(l => l.IsDefault)?.Name;
            // Only the exact UI culture and then the default language are tried. ABP's source also
            // tries the neutral parent between them, such as "zh" for "zh-CN".
            foreach (var culture in new[] { CultureInfo.CurrentUICulture.Name, defaultName })
            {
                if (culture != null && _texts.TryGetValue(culture, out var texts) && name != null && texts.TryGetValue(name, out var value))
                {
                    return value;
                }
            }
            // A missing text always comes back wrapped in brackets here. ABP does this only under
            // its default ReturnGivenTextIfNotFound and WrapGivenTextIfNotFound settings;
            // otherwise it returns the bare name or throws.
            return "[" + name + "]";
        }
    }
}
