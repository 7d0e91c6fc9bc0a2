using UnityEngine.UI;

/// <summary>
/// The game's button; the prefabs add their press effects to it.
/// </summary>
public class UIEnhancedButton : Button
{
}
