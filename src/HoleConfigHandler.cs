/*
 * Turns two configuration lists into id-keyed tables each time the configuration file is
 * processed, then answers lookups from them. Id lookups go straight to the dictionaries, while
 * scene-name and prefab-name lookups scan every entry and return the first match. Every lookup
 * needs OnConfigFileProcessed to have run first, since both tables start null.
 */
using System.Collections.Generic;
using AssetBundles;

/// <summary>
/// Environments from "environmentsList" and holes from "holesList"; lookups return null for an
/// unknown id or name, and a repeated id throws.
/// </summary>
public class HoleConfigHandler : ConfigHandler
{
    private Dictionary<int, EnvironmentConfig> environments;
    private Dictionary<int, HoleConfig> holes;

    public override void OnConfigFileProcessed()
    {
        // Each processing run builds a fresh table, so running it again does not collide with ids
        // added by the previous run.
        environments = new Dictionary<int, EnvironmentConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("environmentsList", false))
        {
            EnvironmentConfig env = new EnvironmentConfig
            {
                ID = row.GetInt("id", 0),
                SceneName = row.GetString("sceneName"),
                DownloadRule = row.GetEnum<BundleDownloadRule>("downloadRule"),
            };
            environments.Add(env.ID, env);
        }

        holes = new Dictionary<int, HoleConfig>();
        foreach (ConfigurationRow row in ConfigurationParser.GetList("holesList", false))
        {
            HoleConfig hole = new HoleConfig
            {
                ID = row.GetInt("id", 0),
                Par = row.GetInt("par", 0),
                EnvironemntId = row.GetInt("environmentId", 0),
                HolePrefabName = row.GetString("holePrefabName"),
            };
            holes.Add(hole.ID, hole);
        }
    }

    public HoleConfig GetHoleConfig(int holeID)
    {
        HoleConfig hole;
        holes.TryGetValue(holeID, out hole);
        return hole;
    }

    public EnvironmentConfig GetEnvConfig(int envid)
    {
        EnvironmentConfig env;
        environments.TryGetValue(envid, out env);
        return env;
    }

    public EnvironmentConfig GetEnvConfig(string sceneName)
    {
        foreach (EnvironmentConfig env in environments.Values)
        {
            // Scene names compare case-sensitively, and if two environments share one, the first
            // in the enumeration wins.
            if (env.SceneName == sceneName)
                return env;
        }
        return null;
    }

    /// <summary>
    /// Finds the hole whose scene name, lower-cased, is the registering hole object's name.
    /// </summary>
    public HoleConfig GetConfigForPrefabRegistering(string lowerCasePrefabName)
    {
        foreach (HoleConfig hole in holes.Values)
        {
            // Only the stored name is lower-cased, so the caller must pass a lower-cased name;
            // "Hole_03" is matched by "hole_03" but not by "Hole_03".
            if (hole.HolePrefabName.ToLower() == lowerCasePrefabName)
                return hole;
        }
        return null;
    }
}
