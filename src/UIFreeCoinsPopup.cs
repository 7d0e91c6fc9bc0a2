/*
 * Shows countdowns for the free coins and free chest, collects either when FreeCoinsDataHandler
 * reports it ready, and builds a row of prize slots from the video ads config. Opening the popup
 * logs analytics, refreshes both timers and rebuilds the slots; closing logs the exit. A completed
 * rewarded video opens the waiting popup; success then animates the slots, while failure or an ad
 * that cannot play only closes it. Once every slot reaches Collected, OnVideoAdsResponse is sent
 * with the same placement name.
 */
using System.Collections.Generic;
using golf;
using Mit_VideoAds.Utils;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Free items: the free coins and free chest when their timers are over, and the row of prizes
/// for watching video ads one after another.
/// </summary>
public class UIFreeCoinsPopup : UIPopup
{
    [SerializeField] private Text tfCoinsTimer;
    [SerializeField] private Text tfChestTimer;
    [SerializeField] private ProgressiveRewardAdContent progressiveSlotPrefab;
    [SerializeField] private Transform progressiveSlotsRoot;

    /// <summary>
    /// Built by RefreshProgressiveRewards in prize list order, so slot i shows prize_list[i].
    /// </summary>
    private readonly List<ProgressiveRewardAdContent> progressiveSlots = new List<ProgressiveRewardAdContent>();

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        GolfAnalytics.Instance.OnFreeItemsPopupEnter();
        UpdateInterface();
        RefreshProgressiveRewards();
    }

    protected override void InvokeHideStart()
    {
        base.InvokeHideStart();
        GolfAnalytics.Instance.OnFreeItemsPopupExit();
    }

    public void UpdateInterface()
    {
        tfCoinsTimer.text = TimerText(free_bonus.game_type_enum.FREE_COINS);
        tfChestTimer.text = TimerText(free_bonus.game_type_enum.CHEST);
    }

    public void Signal_OnCollectCoinsRelease()
    {
        // When not ready the tap does nothing; UpdateInterface runs after the send so the timer
        // text is rebuilt.
        if (FreeCoinsDataHandler.Instance.IsReady(free_bonus.game_type_enum.FREE_COINS))
        {
            ProductData bonus = FreeCoinsDataHandler.Instance.FreeCoinsBonusAmount();
            GolfAnalytics.Instance.OnFreeCoinsCollected(bonus.Amount);
            OnGetFreeCoins.Send(collect_free_bonus_request.game_type_enum.FREE_COINS);
            // The prize popup Send opened shows the coins without paying them; it pays them on
            // Continue, after its coin feedback starts from the old balance.
            UIGenericPrizePopup.Setup(LocalizationManager.Instance.GetLocaleString("freecoins_reward_title"), LocalizationManager.Instance.GetLocaleString("freecoins_reward_descr"), bonus, true);
            UpdateInterface();
        }
    }

    public void Signal_OnCollectChestRelease()
    {
        if (FreeCoinsDataHandler.Instance.IsReady(free_bonus.game_type_enum.CHEST))
        {
            GolfAnalytics.Instance.OnFreeChestCollected();
            OnGetFreeCoins.Send(collect_free_bonus_request.game_type_enum.CHEST);
            UpdateInterface();
        }
    }

    /// <summary>
    /// The idle slot plays its ad; once watched, the prize comes with the server's VIDEO_ADS_RESPONSE.
    /// </summary>
    public void CollectProgressiveReward()
    {
        GolfVideoAds.Instance.ShowRewardedVideo("progressiveReward", result =>
        {
            if (result == VideoPlayResult.Completed)
            {
                UIManager.Instance.Show<UIWaitingPopup>();
            }
        });
    }

    public void ProgressiveRewardSuccess()
    {
        video_progressive_reward_data data = ProgressiveData();
        for (int i = 0; i < progressiveSlots.Count; i++)
        {
            // Each slot gets the same count, prize_index + 1, with its own position; with
            // prize_index 2, slots at positions 0 to 2 are all passed 3.
            progressiveSlots[i].Animate(data.prize_index + 1, i, null);
        }
    }

    public void ProgressiveRewardFail()
    {
        UIManager.Instance.Hide<UIWaitingPopup>();
    }

    public void OnAdCannotBeTriggeredPopupShown()
    {
        UIManager.Instance.Hide<UIWaitingPopup>();
    }

    /// <summary>
    /// After the last prize of the row the row starts again.
    /// </summary>
    public void OnProgressiveRewardCollectAnimationEnded()
    {
        // TrueForAll holds on an empty list, so with no slots the response is sent as well.
        if (progressiveSlots.TrueForAll(slot => slot.GetCurrentState() == ProgressiveRewardAdContent.State.Collected))
        {
            OnVideoAdsResponse.Send("progressiveReward");
        }
    }

    public void RefreshProgressiveRewards()
    {
        // Old slots are removed first so reopening never stacks a second row; each slot's own
        // Destroy is called before its game object is destroyed.
        progressiveSlots.ForEach(slot =>
        {
            slot.Destroy();
            Destroy(slot.gameObject);
        });
        progressiveSlots.Clear();
        video_progressive_reward_data data = ProgressiveData();
        if (data == null)
        {
            return;
        }
        for (int i = 0; i < data.prize_list.Count; i++)
        {
            item_won prize = data.prize_list[i];
            // occurrence counts earlier prizes of the same kind: for soft, hard, soft the prizes
            // get 0, 0 and 1.
            int occurrence = data.prize_list.GetRange(0, i).FindAll(p => SameKind(p, prize)).Count;
            ProgressiveRewardAdContent slot = Instantiate(progressiveSlotPrefab, progressiveSlotsRoot);
            slot.gameObject.SetActive(true);
            slot.Setup(data.prize_index + 1, i, prize, occurrence);
            progressiveSlots.Add(slot);
        }
    }

    public List<ProgressiveRewardAdContent.State> GetAllProgressives()
    {
        // States are listed in slot order, matching the prize list.
        return progressiveSlots.ConvertAll(slot => slot.GetCurrentState());
    }

    private video_progressive_reward_data ProgressiveData()
    {
        return GolfVideoAds.Instance.GetVideoAdsConfig().progressivePrizeConfig.Data;
    }

    private static bool SameKind(item_won a, item_won b)
    {
        // Prizes match when both currency checks agree, so all prizes that are neither soft nor
        // hard currency count as one kind.
        return ProductIdsMapper.ProductIsSoftCurrency(a.items_id) == ProductIdsMapper.ProductIsSoftCurrency(b.items_id)
            && ProductIdsMapper.ProductIsHardCurrency(a.items_id) == ProductIdsMapper.ProductIsHardCurrency(b.items_id);
    }

    private static string TimerText(free_bonus.game_type_enum type)
    {
        float left = FreeCoinsDataHandler.Instance.SecondsLeft(type);
        // Below zero shows a placeholder, exactly zero the collect label, and anything above a
        // time string.
        if (left < 0f)
        {
            return "--:--:--";
        }
        return left == 0f ? LocalizationManager.Instance.GetLocaleString("menu_collect") : UIUtils.SecondsToTimeString(left, "0");
    }
}
