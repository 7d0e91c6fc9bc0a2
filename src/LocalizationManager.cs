using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

/// <summary>
/// Texts from translations.xml, which ConfigurationManager keeps in persistentDataPath:
/// &lt;translations&gt;&lt;language id="en"&gt;&lt;text key="menu_yes"&gt;Yes&lt;/text&gt;...&lt;/language&gt;...&lt;/translations&gt;.
/// The chosen language id, or "system" for the device language, is kept in PlayerPrefs.
/// An undefined language falls back to "en", and a key missing there too is shown as itself.
/// </summary>
public class LocalizationManager
{
    const string LOCALIZATION_FILE = "translations.xml";
    const string SAVED_LANGUAGE_KEY = "k_lang_id";
    const string SYSTEM_LANGUAGE = "system";
    const string DEFAULT_LANGUAGE = "en";

    private static LocalizationManager instance;

    public static LocalizationManager Instance
    {
        get
        {
            if (instance == null)
                instance = new LocalizationManager();
            return instance;
        }
    }

    private Dictionary<string, Dictionary<string, string>> textsByLanguage = new Dictionary<string, Dictionary<string, string>>();
    private string currentLangId = DEFAULT_LANGUAGE;

    /// <summary>
    /// The device language as a two-letter code ("es" for Spanish); "en" when it has none.
    /// </summary>
    public string SystemLangId
    {
        get
        {
            string name = Application.systemLanguage.ToString();
            CultureInfo culture = CultureInfo.GetCultures(CultureTypes.NeutralCultures).FirstOrDefault(c => c.EnglishName == name);
            return culture != null ? culture.TwoLetterISOLanguageName : DEFAULT_LANGUAGE;
        }
    }

    /// <summary>
    /// The language the player chose, or "system" when none was chosen.
    /// </summary>
    public string SavedLangId
    {
        get { return PlayerPrefs.GetString(SAVED_LANGUAGE_KEY, SYSTEM_LANGUAGE); }
    }

    /// <summary>
    /// Re-reads the translations file; without one every key is shown as itself.
    /// </summary>
    public void ReloadTexts()
    {
        textsByLanguage = new Dictionary<string, Dictionary<string, string>>();
        string path = Path.Combine(Application.persistentDataPath, LOCALIZATION_FILE);
        try
        {
            XmlDocument doc = new XmlDocument();
            doc.Load(path);
            foreach (XmlElement language in doc.DocumentElement.GetElementsByTagName("language"))
            {
                Dictionary<string, string> texts = new Dictionary<string, string>();
                foreach (XmlElement text in language.GetElementsByTagName("text"))
                {
                    texts[text.GetAttribute("key")] = text.InnerText;
                }
                textsByLanguage[language.GetAttribute("id")] = texts;
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("LocalizationManager: cannot read " + path + ": " + e.Message);
        }

        currentLangId = ResolveLanguage(SavedLangId);
    }

    public void ChangeLanguage(string selectedLangId)
    {
        PlayerPrefs.SetString(SAVED_LANGUAGE_KEY, selectedLangId);
        PlayerPrefs.Save();
        currentLangId = ResolveLanguage(selectedLangId);
    }

    /// <summary>
    /// True when the file has this language, or, unless exactMatch is set, the language of its
    /// first two letters ("pt" for "pt-BR").
    /// </summary>
    public bool LanguageIsDefined(string langId, bool exactMatch = false)
    {
        if (string.IsNullOrEmpty(langId))
            return false;
        if (textsByLanguage.ContainsKey(langId))
            return true;
        return !exactMatch && langId.Length > 2 && textsByLanguage.ContainsKey(langId.Substring(0, 2));
    }

    public string GetLocaleString(string key)
    {
        if (key == null)
            return string.Empty;

        Dictionary<string, string> texts;
        string text;
        if (textsByLanguage.TryGetValue(currentLangId, out texts) && texts.TryGetValue(key, out text))
            return text;
        if (textsByLanguage.TryGetValue(DEFAULT_LANGUAGE, out texts) && texts.TryGetValue(key, out text))
            return text;
        return key;
    }

    private string ResolveLanguage(string langId)
    {
        if (langId == SYSTEM_LANGUAGE)
            langId = SystemLangId;
        if (!LanguageIsDefined(langId))
            return DEFAULT_LANGUAGE;
        return textsByLanguage.ContainsKey(langId) ? langId : langId.Substring(0, 2);
    }
}
