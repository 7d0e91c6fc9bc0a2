/// <summary>
/// Info on a box sold in the shop; the header closes it when it moves the shop to a section.
/// </summary>
public class UIShopBoxInfoPopup : UIPopup
{
}
