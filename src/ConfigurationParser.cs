/*
 * Holds the parsed game configuration dictionary and serves each named sheet as a list of
 * ConfigurationRow objects. Initialize must be called first; it also clears the cache. GetList
 * builds a sheet's rows once and returns the cached list on later calls, unless forceRefresh asks
 * for a rebuild.
 */
using System.Collections.Generic;
using UnityEngine;

public class ConfigurationParser {

	/// <summary>
	/// Set only by Initialize. GetList reads it without a null check.
	/// </summary>
	static Dictionary<string, object> configDataMap = null;

	/// <summary>
	/// Sheet cache. Missing sheets are not cached, so every request for one logs the error again.
	/// </summary>
	static Dictionary<string, List<ConfigurationRow>> cachedRowsMap;

	public static void Initialize ( Dictionary<string , object> configData ) {

        Debug.LogWarning("ConfigurationParser::Initialize");
        configDataMap = configData;
        cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
    }

    private static void Test()
    {   
    }

    /// <summary>
    /// Repeat calls return the same list instance, so a caller that changes it affects every other
    /// reader. An absent sheet yields a new empty list.
    /// </summary>
    public static List<ConfigurationRow> GetList ( string sheetName, bool forceRefresh = false ) {

        if (cachedRowsMap == null)
        {
            cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
        }

        if (forceRefresh == true && cachedRowsMap.ContainsKey(sheetName))
        {
            cachedRowsMap.Remove(sheetName);
        }

        if (cachedRowsMap == null)
        {
            cachedRowsMap = new Dictionary<string, List<ConfigurationRow>>();
        }

        if (cachedRowsMap.ContainsKey(sheetName))
            return cachedRowsMap[sheetName];

        List<ConfigurationRow> rows = new List<ConfigurationRow>();

        if (configDataMap.ContainsKey(sheetName))
        {
            // The sheet value must be a list, and each element a dictionary for its row to be
            // built from it.
            List<object> objects = configDataMap[sheetName] as List<object>;

            foreach (object obj in objects)
            {
                Dictionary<string, object> dict = obj as Dictionary<string, object>;

                ConfigurationRow dictRow = new ConfigurationRow(dict);
                rows.Add(dictRow);
            }
            cachedRowsMap.Add(sheetName, rows);
            return rows;
        }
        else
        {
            Debug.LogError("Sheet NOT PRESENT ->  " + sheetName);
            return rows;
        }
    }
}
