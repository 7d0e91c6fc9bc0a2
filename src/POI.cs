using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A point of a hole's bot path graph; DistanceFromGoal is its path length to the cup.
/// </summary>
[Serializable]
public class POI
{
    public enum NodeType
    {
        Path,
        Goal,
    }

    public Vector3 Position;
    public NodeType Type;
    public float DistanceFromGoal;
    public List<POI> Links = new List<POI>();
}
