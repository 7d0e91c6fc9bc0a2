/// <summary>
/// Currencies a price can be paid in. The values follow Club.CostType: 0 soft, 1 hard ("cash").
/// </summary>
public class CostData
{
    public enum CurrencyTypes
    {
        SoftCurrency,
        HardCurrency
    }
}
