// Stand-in for SmartLocalization: one resx file of strings per language, read from
// Resources/Localization/Language.<code>.resx.
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace SmartLocalization
{
	public class SmartCultureInfo
	{
		public string languageCode;
		public SmartCultureInfo(string languageCode) { this.languageCode = languageCode; }
		public override string ToString() { return languageCode; }
	}

	public delegate void ChangeLanguageEventHandler(LanguageManager thisLanguageManager);

	public class LanguageManager
	{
		static LanguageManager instance;
		Dictionary<string, string> texts = new Dictionary<string, string>();

		public static LanguageManager Instance
		{
			get {
				if (instance == null) {
					instance = new LanguageManager();
					instance.ChangeLanguage("en");
				}
				return instance;
			}
		}

		public static bool HasInstance { get { return instance != null; } }
		public event ChangeLanguageEventHandler OnChangeLanguage;
		public string LoadedLanguage { get; private set; }

		static string Folder { get { return Path.Combine(UnityEngine.Resources.Folder, "Localization"); } }

		public void ChangeLanguage(SmartCultureInfo culture) { ChangeLanguage(culture.languageCode); }

		public void ChangeLanguage(string languageCode)
		{
			texts = XDocument.Load(Path.Combine(Folder, "Language." + languageCode + ".resx")).Root.Elements("data")
				.ToDictionary(d => (string)d.Attribute("name"), d => (string)d.Element("value"));
			LoadedLanguage = languageCode;
			if (OnChangeLanguage != null) OnChangeLanguage(this);
		}

		/// <summary>Null for a key the language lacks.</summary>
		public string GetTextValue(string key)
		{
			string v;
			return texts.TryGetValue(key, out v) ? v : null;
		}

		public List<SmartCultureInfo> GetSupportedLanguages()
		{
			return Directory.GetFiles(Folder, "Language.*.resx").Select(f => Path.GetFileName(f).Split('.')[1])
				.OrderBy(c => c).Select(c => new SmartCultureInfo(c)).ToList();
		}
	}
}
