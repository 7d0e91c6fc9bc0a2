using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// One row of a config sheet. Values may arrive as long, double, bool or string, so the getters
/// convert leniently with the invariant culture. Arrays are delimited strings such as "1,2,3".
/// </summary>
public class ConfigurationRow
{
    private Dictionary<string, object> data;

    public ConfigurationRow(Dictionary<string, object> dict)
    {
        data = dict ?? new Dictionary<string, object>();
    }

    /// <summary>
    /// A missing or null value gives an empty string, never null.
    /// </summary>
    public string GetString(string key)
    {
        object value;
        if (!data.TryGetValue(key, out value) || value == null)
            return string.Empty;
        return Convert.ToString(value, CultureInfo.InvariantCulture);
    }

    public int GetInt(string key, int defaultValue)
    {
        return ParseInt(GetString(key), defaultValue);
    }

    public float GetFloat(string key, float defaultValue)
    {
        float result;
        if (float.TryParse(GetString(key).Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return result;
        return defaultValue;
    }

    /// <summary>
    /// "true"/"yes" or any non-zero number is true; anything else, or a missing value, is false.
    /// </summary>
    public bool GetBool(string key)
    {
        string value = GetString(key).Trim().ToLowerInvariant();
        return value == "true" || value == "yes" || ParseInt(value, 0) != 0;
    }

    /// <summary>
    /// Enum by name (any case) or number; an unknown or missing value gives the enum's zero value.
    /// </summary>
    public T GetEnum<T>(string key) where T : struct
    {
        T result;
        if (Enum.TryParse(GetString(key).Trim(), true, out result))
            return result;
        return default(T);
    }

    /// <summary>
    /// A missing value gives an empty array; an entry that is not a number becomes 0.
    /// </summary>
    public int[] GetIntArray(string key, char separator)
    {
        string[] parts = GetStringArray(key, separator);
        int[] result = new int[parts.Length];
        for (int i = 0; i < parts.Length; i++)
        {
            result[i] = ParseInt(parts[i], 0);
        }
        return result;
    }

    public string[] GetStringArray(string key, char separator)
    {
        string value = GetString(key);
        if (value.Trim().Length == 0)
            return new string[0];

        string[] parts = value.Split(separator);
        for (int i = 0; i < parts.Length; i++)
        {
            parts[i] = parts[i].Trim();
        }
        return parts;
    }

    private static int ParseInt(string value, int defaultValue)
    {
        double result;
        if (double.TryParse(value.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            return (int)Math.Round(result);
        return defaultValue;
    }
}
