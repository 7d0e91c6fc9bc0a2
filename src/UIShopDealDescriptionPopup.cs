/// <summary>
/// Details of a shop deal; the header closes it when it moves the shop to a section.
/// </summary>
public class UIShopDealDescriptionPopup : UIPopup
{
}
