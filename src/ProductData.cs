/// <summary>
/// A product as a prize popup shows it: how many, its picture and its shop section.
/// </summary>
public class ProductData
{
    public int Amount;
    public string PurchaseImage;
    public string ShopSection;
}
