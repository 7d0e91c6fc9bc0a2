using UnityEngine;

/// <summary>
/// The look of a customization item: its icon and, for effects, the effect prefab and how long it
/// stays.
/// </summary>
public class CharacterCustomizationModelSO : ScriptableObject
{
    /// <summary>
    /// The customization groups of the ball, valued by the item type ids they show.
    /// </summary>
    public enum EquipmentUIGroups
    {
        skins = 1,
        ballTrail = 5,
        holeEffect = 6
    }

    public Sprite EquipIcon;
    public GameObject apparence;
    public float duration = 2f;
}
