/// <summary>
/// Settings of one box category; its ID is the product whose owned quantity counts unopened boxes.
/// </summary>
public class BoxConfig
{
    public int ID;
    public BoxCategory Category;
    public int ItemsNumber;
    public int PremiumCards;
    public int VipCards;
}
