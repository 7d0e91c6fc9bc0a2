using System.Collections.Generic;
using golf;
using UnityEngine;

/// <summary>
/// The timed bag slots and the opening of boxes. Only one bag's timer runs at a time; a ready bag
/// opens through the server, a waiting one can be bought open for its remaining-time price.
/// </summary>
public class BoxesManager : Manager<BoxesManager>
{
    public TimedBox currentSelectedTimedBox;

    private readonly List<TimedBox> timedBoxes = new List<TimedBox>();

    public List<TimedBox> GetTimedBoxes()
    {
        return timedBoxes;
    }

    public void InitTimedBoxes(List<user_timed_bag> user_timed_bags)
    {
        timedBoxes.Clear();
        foreach (user_timed_bag bag in user_timed_bags)
        {
            AddTimedBoxInSlot(bag);
        }
    }

    public void AddTimedBoxInSlot(user_timed_bag new_user_timed_bag)
    {
        timedBoxes.RemoveAll(box => box.slot == new_user_timed_bag.slot);
        timedBoxes.Add(new TimedBox(new_user_timed_bag));
        RefreshInterface();
    }

    public TimedBox getCurrentOpeningTimedBox()
    {
        return timedBoxes.Find(box => box.state == TimedBox.TimedBoxState.waiting);
    }

    public bool IsThereTimedBoxOpening()
    {
        return getCurrentOpeningTimedBox() != null;
    }

    /// <summary>
    /// Seconds left on the running timer, -1 when none runs.
    /// </summary>
    public float CurrentOpeningTimedBoxTimer()
    {
        TimedBox box = getCurrentOpeningTimedBox();
        return box == null ? -1f : box.SecondsLeft();
    }

    public int CurrentOpeningPrice()
    {
        TimedBox box = getCurrentOpeningTimedBox();
        return box == null ? 0 : box.PriceToOpen();
    }

    /// <summary>
    /// Boxes of a category the player holds unopened (bag products).
    /// </summary>
    public int GetBoxAmount(BoxCategory category)
    {
        BoxConfig config = ConfigurationManager.Instance.BoxesConfigHandler.GetBoxConfig(category);
        return config == null ? 0 : PlayerData.Instance.UserProducts.GetQuantity(config.ID);
    }

    /// <summary>
    /// A collected bag starts its timer, unless another timer runs.
    /// </summary>
    public void StartTimer(TimedBox box)
    {
        if (box.state == TimedBox.TimedBoxState.collected && !IsThereTimedBoxOpening())
        {
            OnTimedBagRequest.SendStartTimer(box.slot);
        }
    }

    /// <summary>
    /// A waiting bag opens at once for its price, if the wallet holds it; otherwise the shop opens.
    /// </summary>
    public void OpenTimedBoxForCash(TimedBox box)
    {
        if (box.state != TimedBox.TimedBoxState.waiting)
        {
            return;
        }
        if (!PlayerData.Instance.CurrenciesData.CanAfford(box.PriceCurrency(), box.PriceToOpen()))
        {
            UIManager.Instance.Get<UIHeader>().GoToShopSection(box.PriceCurrency() == CostData.CurrencyTypes.HardCurrency ? "HardCurrency" : "SoftCurrency");
            return;
        }
        currentSelectedTimedBox = box;
        OnTimedBagRequest.SendOpenBagForCash(box.slot);
    }

    /// <summary>
    /// Opens currentSelectedTimedBox when its timer is over.
    /// </summary>
    public void OpenTimedBox()
    {
        if (currentSelectedTimedBox != null && currentSelectedTimedBox.state == TimedBox.TimedBoxState.ready)
        {
            OnTimedBagRequest.SendOpenBag(currentSelectedTimedBox.slot);
        }
    }

    public void ReceivedStartTimedBoxResponse(start_timed_bag_for_slot_response data)
    {
        if (data.result == start_timed_bag_for_slot_response.result_enum.OK)
        {
            AddTimedBoxInSlot(data.bag);
        }
    }

    public void ReceivedOpenTimedBoxResponse(open_timed_bag_for_slot_response data)
    {
        if (data.result == open_timed_bag_for_slot_response.result_enum.OK)
        {
            OnTimedBagOpened(data.bag, data.items_won);
        }
    }

    public void ReceivedOpenWaitingTimedBoxResponse(open_timed_bag_for_product_response data)
    {
        if (data.result == open_timed_bag_for_product_response.result_enum.OK)
        {
            // The server took the price of the time left, as the slot showed it.
            TimedBox box = timedBoxes.Find(b => b.slot == data.bag.slot);
            if (box != null)
            {
                PlayerData.Instance.CurrenciesData.Add(box.PriceCurrency(), -box.PriceToOpen());
            }
            OnTimedBagOpened(data.bag, data.items_won);
        }
        else if (data.result == open_timed_bag_for_product_response.result_enum.INSUFFICIENT_FUNDS)
        {
            UIManager.Instance.Show<UIFeedbackPopup>().Setup("feedback_error", "feedback_insufficient_funds", "menu_continue");
        }
    }

    /// <summary>
    /// The free chest opens as a common box with the items the server drew.
    /// </summary>
    public void OnFreeChestResponse(collect_free_bonus_result result)
    {
        if (result.items_won.Count > 0)
        {
            OpenBox(BoxCategory.common, UIOpenBoxPage.FromPrizeSituation.FreeChest);
            ShowItems(result.items_won);
        }
    }

    public void OnProgressiveChestResponse(List<item_won> wonItems)
    {
        ShowItems(wonItems);
    }

    public void OpenBox(BoxCategory category, UIOpenBoxPage.FromPrizeSituation situation)
    {
        UIManager.Instance.Show<UIOpenBoxPage>().Setup(category, situation);
    }

    private void OnTimedBagOpened(user_timed_bag bag, List<item_won> items)
    {
        TimedBox box = timedBoxes.Find(b => b.slot == bag.slot);
        timedBoxes.Remove(box);
        currentSelectedTimedBox = null;
        OpenBox(box != null ? box.timedBoxConfig.Category : BoxCategory.timedCommon, UIOpenBoxPage.FromPrizeSituation.TimedBox);
        ShowItems(items);
        RefreshInterface();
    }

    /// <summary>
    /// The page shows the won items; won coins and gems go to the wallet here, the cards come back
    /// with the server's user info.
    /// </summary>
    private void ShowItems(List<item_won> items)
    {
        foreach (item_won item in items)
        {
            if (item.items_id == ProductIdsMapper.SOFT_CURRENCY_ID)
            {
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(item.quantity);
            }
            else if (item.items_id == ProductIdsMapper.HARD_CURRENCY_ID)
            {
                PlayerData.Instance.CurrenciesData.AddHardCurrency(item.quantity);
            }
        }
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        List<BoxItem> boxItems = items.ConvertAll(item => new BoxItem(item));
        UIManager.Instance.Get<UIOpenBoxPage>().SetItems(boxItems);
        OnGetUserInfo.SendPlayerInfoRequest();
    }

    private void RefreshInterface()
    {
        if (UIManager.Instance != null)
        {
            UIManager.Instance.BroadcastMessage("UpdateInterface", SendMessageOptions.DontRequireReceiver);
        }
    }
}
