/// <summary>
/// Item rarity read from the sheet, where unknown or missing values become none.
/// </summary>
public enum CustomizationItemRarity
{
    none,
    common,
    premium,
    vip
}
