/*
 * Asset holding one terrain's icon and its two background colours.
 */
using UnityEngine;

public class UIClubsTerrainData : ScriptableObject
{
    public Sprite TerrainIcon;
    public Color TerrainBgColor = Color.white;
    public Color TerrainBgColorLine = Color.white;
}
