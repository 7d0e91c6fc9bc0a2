using UnityEngine;

/// <summary>
/// A curve asset driving a UI animation over a normalized time from 0 to 1.
/// </summary>
public class AnimationData : ScriptableObject
{
    public AnimationCurve Curve = new AnimationCurve();
}
