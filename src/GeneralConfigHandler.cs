using System.Collections.Generic;

/// <summary>
/// Key/value settings from the "general" sheet (columns key, value). A missing key gives the
/// caller's default.
/// </summary>
public class GeneralConfigHandler : ConfigHandler
{
    private Dictionary<string, ConfigurationRow> rowsByKey;

    /// <summary>
    /// Virtual so a subclass can read another key/value sheet; it is read from the base
    /// constructor, before any subclass constructor body runs.
    /// </summary>
    protected virtual string SheetName
    {
        get { return "general"; }
    }

    public override void OnConfigFileProcessed()
    {
        rowsByKey = new Dictionary<string, ConfigurationRow>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList(SheetName, false))
        {
            // A repeated key keeps the last row.
            rowsByKey[row.GetString("key")] = row;
        }
    }

    public bool GetBoolValue(string key, bool defaultValue)
    {
        ConfigurationRow row;
        return rowsByKey.TryGetValue(key, out row) ? row.GetBool("value") : defaultValue;
    }

    public int GetIntValue(string key, int defaultValue)
    {
        ConfigurationRow row;
        return rowsByKey.TryGetValue(key, out row) ? row.GetInt("value", defaultValue) : defaultValue;
    }

    public string GetStringValue(string key, string defaultValue)
    {
        ConfigurationRow row;
        return rowsByKey.TryGetValue(key, out row) ? row.GetString("value") : defaultValue;
    }
}
