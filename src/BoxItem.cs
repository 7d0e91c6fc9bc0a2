/// <summary>
/// One thing found in an opened box: a product id and how many, and whether it was already owned.
/// </summary>
public class BoxItem
{
    public enum BoxItemType
    {
        clubQuantity,
        customization,
        softCurrency,
        hardCurrency
    }

    public int ItemId;
    public int Quantity;
    public BoxItemType Type;
    public bool IsDuplicate;

    public BoxItem(golf.item_won item)
    {
        ItemId = item.items_id;
        Quantity = item.quantity;
        IsDuplicate = PlayerData.Instance.UserProducts.IsProductOwned(item.items_id);
        if (ProductIdsMapper.ProductIsSoftCurrency(item.items_id))
        {
            Type = BoxItemType.softCurrency;
        }
        else if (ProductIdsMapper.ProductIsHardCurrency(item.items_id))
        {
            Type = BoxItemType.hardCurrency;
        }
        else
        {
            Type = ProductIdsMapper.ProductIsClubQuantity(item.items_id) ? BoxItemType.clubQuantity : BoxItemType.customization;
        }
    }
}
