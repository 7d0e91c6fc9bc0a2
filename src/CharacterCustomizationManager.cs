/*
 * Builds a lookup of ball customization items from the customization config on first use, then
 * serves single items, per-group lists and their visual models. GetItems fills the items
 * dictionary only once. It calls GetCustomizationModel for every item, which loads each tag's
 * model from Resources and caches it in models. The config must therefore be loaded before the
 * first item request, and later config changes are not picked up.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The catalog of ball customization items, built from the customization table. An item's type
/// comes from its id range: below 1000 skins, below 1500 trails, below 2000 hole effects (club ids
/// are in the club table and are left out).
/// </summary>
public class CharacterCustomizationManager : Manager<CharacterCustomizationManager>
{
    private const string MODELS_PATH = "Customization/";

    private Dictionary<int, CustomizationItemData> items;
    private readonly Dictionary<string, CharacterCustomizationModelSO> models = new Dictionary<string, CharacterCustomizationModelSO>();

    public CharacterCustomizationModelSO GetCustomizationModel(string tag)
    {
        CharacterCustomizationModelSO model;
        // A tag whose asset is missing is cached as null as well, so each tag's load is attempted
        // only once.
        if (!models.TryGetValue(tag, out model))
        {
            model = Resources.Load<CharacterCustomizationModelSO>(MODELS_PATH + tag);
            models[tag] = model;
        }
        return model;
    }

    public CustomizationItemData GetCustomizationItem(int equippedItemID)
    {
        CustomizationItemData item;
        return GetItems().TryGetValue(equippedItemID, out item) ? item : null;
    }

    public List<CustomizationItemData> GetFilteredItems(CharacterFilterFlag flag, CharacterCustomizationModelSO.EquipmentUIGroups group)
    {
        List<CustomizationItemData> found = new List<CustomizationItemData>();
        foreach (CustomizationItemData item in GetItems().Values)
        {
            // Compares the item's type id with the group's enum value, so ballTrail matches the
            // items whose type is 5.
            if (item.Type.ID == (int)group)
            {
                found.Add(item);
            }
        }
        return found;
    }

    private Dictionary<int, CustomizationItemData> GetItems()
    {
        if (items != null)
        {
            return items;
        }
        items = new Dictionary<int, CustomizationItemData>();
        foreach (KeyValuePair<int, CustomizationItemConfig> pair in ConfigurationManager.Instance.CustomizationConfigs.GetItems())
        {
            int type = TypeOfId(pair.Key);
            // Ids outside 0 to 1999 get type 0 and are dropped, and so are ids the product mapper
            // marks as clubs.
            if (type == 0 || ProductIdsMapper.ProductIsClub(pair.Key))
            {
                continue;
            }
            CustomizationItemData item = new CustomizationItemData();
            item.ID = pair.Key;
            // For id 1200 the tag is "customization_1200", so its model loads from
            // "Customization/customization_1200".
            item.Tag = "customization_" + pair.Key;
            item.Type = new CustomizationItemData.ItemType { ID = type };
            item.Rarity = pair.Value.Rarity;
            CharacterCustomizationModelSO model = GetCustomizationModel(item.Tag);
            // Skins keep their model in Model, while trails and hole effects keep it in
            // OtherModel, so at most one of the two is set.
            item.Model = type == (int)CharacterCustomizationModelSO.EquipmentUIGroups.skins ? model : null;
            item.OtherModel = item.Model == null ? model : null;
            items.Add(item.ID, item);
        }
        return items;
    }

    private static int TypeOfId(int id)
    {
        if (id < 0 || id >= 2000)
        {
            return 0;
        }
        if (id < 1000)
        {
            return (int)CharacterCustomizationModelSO.EquipmentUIGroups.skins;
        }
        // For example, 999 gives skins (1), 1200 gives ballTrail (5) and 1500 gives holeEffect
        // (6).
        return (int)(id < 1500 ? CharacterCustomizationModelSO.EquipmentUIGroups.ballTrail : CharacterCustomizationModelSO.EquipmentUIGroups.holeEffect);
    }
}
