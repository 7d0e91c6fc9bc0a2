using System;

/// <summary>
/// A bag that opens after TimeMax seconds, or at once for OpenPricePerTime of OpenPriceType per
/// started TimePerPrice seconds.
/// </summary>
public class TimedBoxConfig
{
    public int ID;
    public int ItemNumber;
    public int TierId;
    public int TimeMax;
    public string OpenPriceType;
    public int OpenPricePerTime;
    public int TimePerPrice;
    public string coinsPrizeDesc;
    public string cardsPrizeDesc;
    public string cashPrizeDesc;
    public bool canGetPremium;
    public bool canGetVip;

    public BoxCategory Category { get; private set; }

    public void SetCategory(BoxCategory category)
    {
        Category = category;
    }

    /// <summary>
    /// Price to open a bag whose whole time is still to run.
    /// </summary>
    public int MaxPriceToOpen()
    {
        if (TimePerPrice <= 0)
            return OpenPricePerTime;
        return (int)Math.Ceiling((double)TimeMax / TimePerPrice) * OpenPricePerTime;
    }
}
