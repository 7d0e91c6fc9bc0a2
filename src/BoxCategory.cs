/// <summary>
/// Box kinds; BoxesManager finds each one's BoxConfig, and shows an opened slot bag as timedCommon
/// when its box is unknown.
/// </summary>
public enum BoxCategory
{
    common,
    gold,
    premium,
    vip,
    timedCommon,
    timedPremium,
    timedVip,
    tutorial
}
