using System;
using System.Collections.Generic;
using golf;

/// <summary>
/// The next free coins and free chest bonuses, and when each was received: a bonus is ready once
/// its seconds_left have passed since then. A receive time of -1 means collected, next one pending.
/// </summary>
public class FreeCoinsDataHandler
{
    public static FreeCoinsDataHandler Instance { get; } = new FreeCoinsDataHandler();

    public free_bonus FreeCoinsBonusData;
    public free_bonus FreeChestBonusData;
    public float FreeCoinsBonusDataReceiveTime = -1f;
    public float FreeChestBonusDataReceiveTime = -1f;

    public Action OnRewardReadyListeners;

    public void UpdateData(List<free_bonus> free_bonus_status)
    {
        foreach (free_bonus bonus in free_bonus_status)
        {
            if (bonus.type == free_bonus.game_type_enum.FREE_COINS)
            {
                FreeCoinsBonusData = bonus;
                FreeCoinsBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
            }
            else
            {
                FreeChestBonusData = bonus;
                FreeChestBonusDataReceiveTime = PluginsUtils.GetNativeRealtimeSinceStartup();
            }
        }
        if ((IsReady(free_bonus.game_type_enum.FREE_COINS) || IsReady(free_bonus.game_type_enum.CHEST)) && OnRewardReadyListeners != null)
        {
            OnRewardReadyListeners();
        }
    }

    public ProductData FreeCoinsBonusAmount()
    {
        return new ProductData { Amount = FreeCoinsBonusData == null ? 0 : FreeCoinsBonusData.amount, PurchaseImage = "sp_SoftCurrency_3", ShopSection = "SoftCurrency" };
    }

    /// <summary>
    /// Seconds until the bonus can be collected; -1 while none is known or the last one is pending.
    /// </summary>
    public float SecondsLeft(free_bonus.game_type_enum type)
    {
        bool coins = type == free_bonus.game_type_enum.FREE_COINS;
        free_bonus bonus = coins ? FreeCoinsBonusData : FreeChestBonusData;
        float receiveTime = coins ? FreeCoinsBonusDataReceiveTime : FreeChestBonusDataReceiveTime;
        if (bonus == null || receiveTime < 0f)
        {
            return -1f;
        }
        return Math.Max(0f, bonus.seconds_left - (PluginsUtils.GetNativeRealtimeSinceStartup() - receiveTime));
    }

    public bool IsReady(free_bonus.game_type_enum type)
    {
        return SecondsLeft(type) == 0f;
    }
}
