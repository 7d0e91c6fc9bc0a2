using UnityEngine;

/// <summary>
/// A customization card from an opened box; tapping it puts the item on.
/// </summary>
public class UICardCustomizationItem : MonoBehaviour
{
    public UICustomizationItem Item;
    public BoxItem BoxItemRef;

    public void Setup(BoxItem item, CustomizationItemData data)
    {
        BoxItemRef = item;
        Item.Setup(data, this);
    }

    public void OnRelease()
    {
        Manager<PlayerCustomizationDataManager>.Get().EquipItem(Item.ItemData);
        UIManager.Instance.Get<UIOpenBoxPage>().RefreshCards();
    }
}
