using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class BlitCustomParameter
{
    /// <summary>
    /// Explicit values are stored by Unity's serializer, so reordering or renumbering these members
    /// changes how saved assets are read back.
    /// </summary>
    public enum ParameterType : int { Color = 0, Float = 1, Int = 2, Texture = 3 };

    /// <summary>
    /// Each parameter carries all four value fields, but only the one matching Type is meaningful
    /// for a given entry.
    /// </summary>
    public string Name;
    public ParameterType Type;
    public Color MyColor;
    public float MyFloat;
    public int MyInt;
    public Texture MyTexture;
}

[System.Serializable]
public class BlitInstance
{
    public string GoName; //gameObject to be blit name. Will try and find the nearest object by its name. Use root obj name (usually something like Root01)
    public int DestMaterialIdx; //Material index, in Material Render Generator. Make sure the material render generator is set to only render in the Mesh Render Material Idx that you want your wand to render on.
    public string DestMaterialTextureName; //Texture name in the material. Default is "_MainTex"
    public bool UseSpecificDestRect; //if true will use InstanceSpecificBlitRect as the destination rect to be blitted, rather than using the generic rect predefined into the atlas.
    public Rect InstanceSpecificBlitRect; //specific rect to be used as BlitDestRect
}

[System.Serializable]
public class BlitRule
{
    public List<BlitInstance> BlitInstances;
    public Material BlitMaterial; //Material where the blit texture is placed.
    public Texture2D BlitTexture; //Texture to be blitted
    public Color Tint = Color.white; //Texture tint
    public Color Specular = Color.white; //Texture specular color
    public bool CustomRects; //if it should use the ui rect or the source/dest rects to blit
    public Rect DestRect;
    public Rect SourceRect;
    public List<BlitCustomParameter> CustomParameters;
    public int BlitPriority; //useful to get the text to render above other textures, like physical mindset

    /// <summary>
    /// A value of zero or less leaves the blit going onto the existing texture rather than a new
    /// one.
    /// </summary>
    public int RenderTextureMinSquare; //if set, then the texture blitted will be a new one, and when this texture is done, the GeneratorGroupID callback fun will be called.
    public int RenderTextureGeneratorGroupId; //see above.

    public bool WriteText; //will generate a texture with the desired text. Uses TextToTexture.cs
    /// <summary>
    /// Index into BlitInstances, so it must stay below that list's count when WriteText is on.
    /// </summary>
    public int WriteInstanceRef = 0; //if format has more than 1 instance, will use this instance as text position ref. It's generally the main face instance.
    public TextToTexture.TextRenderPosition TextPosition;
    public TextToTexture.TextRenderDefinition TextDefinition;
    /// <summary>
    /// Holds inspector tab state only and is serialized alongside the rule data.
    /// </summary>
    public int TabIdInInspector;
}
