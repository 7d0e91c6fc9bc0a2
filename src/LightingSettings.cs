using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// A copy of the scene lighting (ambient, reflections, skybox, fog), taken in the menu before an
/// environment loads and put back when it unloads.
/// </summary>
public class LightingSettings
{
    public AmbientMode AmbMode;
    public float AmbIntencity;
    public SphericalHarmonicsL2 AmbProbe;
    /// <summary>
    /// Ground, equator, sky and flat ambient colours, in that order.
    /// </summary>
    public List<Color> AmbColors = new List<Color> { Color.black, Color.black, Color.black, Color.black };
    public DefaultReflectionMode RefMode;
    public Cubemap CustomRef;
    public float ReflectIntencity;
    public Material SkyBoxMat;
    public bool Fog;
}
