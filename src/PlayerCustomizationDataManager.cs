using System.Collections.Generic;

/// <summary>
/// The local player's equipped items, per slot, as handlers over CustomizationDataHolder's lists.
/// Every change is sent to the server.
/// </summary>
public class PlayerCustomizationDataManager : Manager<PlayerCustomizationDataManager>
{
    private readonly Dictionary<int, CharacterCustomizationHandler> handlers = new Dictionary<int, CharacterCustomizationHandler>();

    public CharacterCustomizationHandler GetCustomizationHandlerForSlot(int slot)
    {
        CharacterCustomizationHandler handler;
        if (!handlers.TryGetValue(slot, out handler))
        {
            handler = gameObject.AddComponent<CharacterCustomizationHandler>();
            handlers.Add(slot, handler);
        }
        handler.SetEquippedItems(Manager<CustomizationDataHolder>.Get().GetDataList(slot));
        return handler;
    }

    public bool IsEquipped(int slot, int iD)
    {
        return Manager<CustomizationDataHolder>.Get().GetDataList(slot).Contains(iD);
    }

    /// <summary>
    /// Only an owned ball item can be worn; it replaces the worn item of the same type.
    /// </summary>
    public void EquipItem(CustomizationItemData item)
    {
        if (!PlayerData.Instance.UserProducts.IsProductOwned(item.ID) || IsEquipped(CustomizationDataHolder.BALL_SLOT, item.ID))
        {
            return;
        }
        List<int> items = Manager<CustomizationDataHolder>.Get().GetDataList(CustomizationDataHolder.BALL_SLOT);
        items.RemoveAll(id =>
        {
            CustomizationItemData worn = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(id);
            return worn == null || worn.Type.ID == item.Type.ID;
        });
        items.Add(item.ID);
        SendEquippedItems();
    }

    public void SendEquippedItems()
    {
        CustomizationDataHolder holder = Manager<CustomizationDataHolder>.Get();
        OnUpdateEquippedItems.Send(holder.GetDataList(CustomizationDataHolder.BALL_SLOT), holder.GetDataList(ClubsManager.CLUBS_SLOT));
    }
}
