/*
 * Loads localization texts from the XML files named prefix-culture.xml in one folder, building one
 * dictionary per file keyed by the file's culture attribute. Refresh builds a complete new set and
 * then swaps it in at once, so readers see either the old set or the new one.
 */
using System.Collections.Generic;
using System.IO;
using System.Xml.Linq;
using Abp.Localization.Dictionaries;

namespace GartaRix.Localization
{
    /// <summary>
    /// 从目录中的 {文件前缀}-{culture}.xml 读取语言文字（&lt;text name="" value="" /&gt;），Refresh 重新读取
    /// </summary>
    public class IwbXmlFileLocalizationDictionaryProvider : ILocalizationDictionaryProvider
    {
        private readonly string _directory;
        private readonly string _filePrefix;

        public IwbXmlFileLocalizationDictionaryProvider(string directory, string filePrefix)
        {
            _directory = directory;
            _filePrefix = filePrefix;
        }

        public IDictionary<string, ILocalizationDictionary> Dictionaries { get; private set; } = new Dictionary<string, ILocalizationDictionary>();

        public void Initialize(string sourceName)
        {
            Refresh(sourceName);
        }

        public void Refresh(string sourceName)
        {
            var dictionaries = new Dictionary<string, ILocalizationDictionary>();
            foreach (var file in Directory.GetFiles(_directory, _filePrefix + "-*.xml"))
            {
                var root = XDocument.Load(file).Root;
                var dictionary = new LocalizationDictionary((string)root.Attribute("culture"));
                foreach (var text in root.Descendants("text"))
                {
                    // The value attribute is used when present, otherwise the element's inner
                    // text; when a name repeats, its last entry wins.
                    dictionary.Texts[(string)text.Attribute("name")] = (string)text.Attribute("value") ?? text.Value;
                }
                // When two files declare the same culture, the file read later replaces the
                // earlier one.
                dictionaries[dictionary.CultureName] = dictionary;
            }
            Dictionaries = dictionaries;
        }
    }
}
