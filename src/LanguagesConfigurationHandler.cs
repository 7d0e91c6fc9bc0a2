/*
 * Rebuilds a two-level table, language id then field name, each time the configuration is
 * processed. GetLanguageData reads one field from it and returns null instead of throwing on a
 * missing entry.
 */
using System.Collections.Generic;

/// <summary>
/// Languages offered in the language panel, from "languageList": id → countryCode, languageName,
/// languageIcon.
/// </summary>
public class LanguagesConfigurationHandler : ConfigHandler
{
    public Dictionary<string, Dictionary<string, string>> LanguageDictionary { get; set; }

    public override void OnConfigFileProcessed()
    {
        LanguageDictionary = new Dictionary<string, Dictionary<string, string>>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("languageList", false))
        {
            Dictionary<string, string> data = new Dictionary<string, string>();
            data.Add("countryCode", row.GetString("countryCode"));
            data.Add("languageName", row.GetString("languageName"));
            data.Add("languageIcon", row.GetString("languageIcon"));
            // Add throws on a repeated language id, so each id in the list must be unique.
            LanguageDictionary.Add(row.GetString("id"), data);
        }
    }

    /// <summary>
    /// Null for an unknown language or key.
    /// </summary>
    public string GetLanguageData(string langId, string key)
    {
        Dictionary<string, string> data;
        string value;
        // Checking langId for null first matters because Dictionary.TryGetValue throws on a null
        // key.
        if (langId != null && LanguageDictionary.TryGetValue(langId, out data) && data.TryGetValue(key, out value))
            return value;
        return null;
    }
}
