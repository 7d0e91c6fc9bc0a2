/*
 * ScriptableObject base that stores per-stat configs and returns one by index, or the default
 * value past the end.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class ClubStatConfigList<T> : ScriptableObject where T : IClubStatConfig, new()
{
    [SerializeField] private List<T> configs;

    public ClubStatConfigList()
    {
        this.configs = new List<T>() { new T() };
    }

    /// <summary>
    /// Past the end this returns null for the class configs shown, which ClubStatHandler treats as
    /// "keep the current one".
    /// </summary>
    public T GetConfigByIndex(int index)
    {
        if (index < configs.Count)
        {
            return configs[index];
        }
        return default;
    }
}
