using UnityEngine;

/// <summary>
/// A timed bag in a slot: collected (locked), waiting (its timer runs) or ready to open.
/// </summary>
public class TimedBox
{
    public enum TimedBoxState
    {
        collected,
        waiting,
        ready
    }

    public int id;
    public int slot;
    public TimedBoxConfig timedBoxConfig;
    public int timeMax;
    private bool timerStarted;
    private float readyAt;

    public TimedBox(golf.user_timed_bag bag)
    {
        id = bag.id;
        slot = bag.slot;
        timedBoxConfig = ConfigurationManager.Instance.BoxesConfigHandler.GetTimedBoxConfig(bag.id);
        timeMax = timedBoxConfig.TimeMax;
        timerStarted = bag.timer_started;
        readyAt = Time.realtimeSinceStartup + bag.seconds_left;
    }

    public TimedBoxState state
    {
        get
        {
            if (!timerStarted)
            {
                return TimedBoxState.collected;
            }
            return SecondsLeft() > 0f ? TimedBoxState.waiting : TimedBoxState.ready;
        }
    }

    public float SecondsLeft()
    {
        return timerStarted ? Mathf.Max(0f, readyAt - Time.realtimeSinceStartup) : timeMax;
    }

    /// <summary>
    /// The pay-to-open price: OpenPricePerTime for every started TimePerPrice seconds still to run.
    /// </summary>
    public int PriceToOpen()
    {
        if (timedBoxConfig.TimePerPrice <= 0)
        {
            return timedBoxConfig.OpenPricePerTime;
        }
        return Mathf.CeilToInt(SecondsLeft() / timedBoxConfig.TimePerPrice) * timedBoxConfig.OpenPricePerTime;
    }

    /// <summary>
    /// As for club upgrades, the price type "cash" is hard currency and any other soft.
    /// </summary>
    public CostData.CurrencyTypes PriceCurrency()
    {
        return timedBoxConfig.OpenPriceType == "cash" ? CostData.CurrencyTypes.HardCurrency : CostData.CurrencyTypes.SoftCurrency;
    }
}
