/*
 * Asset holding three colours: title text, left corner and top corner.
 */
using UnityEngine;

public class UICustomizationData : ScriptableObject
{
    public Color TitleTextColor = Color.white;
    public Color LeftCornerColor = Color.white;
    public Color TopCornerColor = Color.white;
}
