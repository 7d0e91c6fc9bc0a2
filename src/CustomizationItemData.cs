/// <summary>
/// A ball customization item (skin, trail or hole effect) with its look.
/// </summary>
public class CustomizationItemData
{
    public class ItemType
    {
        public int ID;
    }

    public int ID;
    public string Tag;
    public ItemType Type;
    public CustomizationItemRarity Rarity;
    public CharacterCustomizationModelSO Model;
    public CharacterCustomizationModelSO OtherModel;
}
