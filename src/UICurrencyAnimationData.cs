/// <summary>
/// Plain data record for one currency animation: its type, object count, totals before, during and
/// after, and the amounts to add.
/// </summary>
public class UICurrencyAnimationData
{
    public int AnimationID = 0;

    public int CurrencyObjectsNumber = 10;

    public ulong CurrentTotalDuringAnim = 0;

    public ulong TotalBeforeAdding = 0;

    public ulong AmountToAdd = 0;
    public int PartialToAdd = 0;


    public UICurrency.CurrencyTypes AnimCurrencyType = UICurrency.CurrencyTypes.COINS;
    public ulong TotalAdded;
}
