/*
 * Asset holding the art for one club rarity on three terrains. Each terrain has a background
 * sprite and the same eight colour roles: title outline, stats text, filled and empty stat pins,
 * empty bar, top and left colours, and experience outline.
 */
using UnityEngine;

public class UIClubsCategoryData : ScriptableObject
{
    /// <summary>
    /// The rarity that this set of sprites and colours styles.
    /// </summary>
    public CustomizationItemRarity Rarity;

    public Sprite GrassBgSprite;
    public Sprite SandBgSprite;
    public Sprite IceBgSprite;

    /// <summary>
    /// Every colour in the three groups defaults to white until the asset sets it.
    /// </summary>
    [Header("Grass Type")]
    public Color GrassTitleOutline = Color.white;
    public Color GrassStatsTextColor = Color.white;
    public Color GrassStatsPinFillColor = Color.white;
    public Color GrassStatsPinEmptyColor = Color.white;
    public Color GrassEmptyBarColor = Color.white;
    public Color GrassTopColor = Color.white;
    public Color GrassLeftColor = Color.white;
    public Color GrassExpOutlineColor = Color.white;

    [Header("Sand Type")]
    public Color SandTitleOutline = Color.white;
    public Color SandStatsTextColor = Color.white;
    public Color SandStatsPinFillColor = Color.white;
    public Color SandStatsPinEmptyColor = Color.white;
    public Color SandEmptyBarColor = Color.white;
    public Color SandTopColor = Color.white;
    public Color SandLeftColor = Color.white;
    public Color SandExpOutlineColor = Color.white;

    [Header("Ice Type")]
    public Color IceTitleOutline = Color.white;
    public Color IceStatsTextColor = Color.white;
    public Color IceStatsPinFillColor = Color.white;
    public Color IceStatsPinEmptyColor = Color.white;
    public Color IceEmptyBarColor = Color.white;
    public Color IceTopColor = Color.white;
    public Color IceLeftColor = Color.white;
    public Color IceExpOutlineColor = Color.white;
}
