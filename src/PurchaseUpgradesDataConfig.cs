/// <summary>
/// Price and currency of each upgrade step; a "cash" currency is hard currency, anything else soft.
/// </summary>
public class PurchaseUpgradesDataConfig
{
    public string Type;
    public int[] PriceList;
    public string[] CurrencyList;
}
