using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The search screen between the queue request and the match start: the local player's slot
/// first, then one slot per player the server puts in the match. Cancel leaves the queue.
/// </summary>
public class UIMatchmaking : UIPopup
{
    [SerializeField] private UIMatchmakingInfo slotPrefab = null;
    [SerializeField] private Transform slotsContainer = null;
    [SerializeField] private GameObject cancelButton = null;

    private readonly List<UIMatchmakingInfo> slots = new List<UIMatchmakingInfo>();
    private bool playersReceived;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        playersReceived = false;
        cancelButton.SetActive(true);
        ClearSlots();
        AddSlot(0, GameManager.Instance.ThePlayer.PlayerDisplayName, true, PlayerData.Instance.Id, true);
        AddSlot(1, LocalizationManager.Instance.GetLocaleString("room_waiting"), false);

        GolfAnalytics.Instance.OnMatchMakingStart();
    }

    /// <summary>
    /// GAME_STARTING: every seat is known. The slots show the players in seat order and the search
    /// can no longer be cancelled.
    /// </summary>
    public void OnPlayersReceived(List<golf.golf_player> players)
    {
        playersReceived = true;
        cancelButton.SetActive(false);
        ClearSlots();

        List<golf.golf_player> bySeat = new List<golf.golf_player>(players);
        bySeat.Sort((a, b) => a.start_position.CompareTo(b.start_position));
        for (int i = 0; i < bySeat.Count; i++)
        {
            bool isYou = bySeat[i].id == GolfNetworkManager.Instance.ClientID;
            string name = isYou ? GameManager.Instance.ThePlayer.PlayerDisplayName : CoreUserDetails.BuildDisplayName(bySeat[i].display_name);
            AddSlot(i, name, true, bySeat[i].user_id, isYou);
        }

        // The server takes the tier's entry fee as the match starts; a friend room's match is free.
        if (!GameManager.Instance.IsFriendMatch)
        {
            ulong before = PlayerData.Instance.CurrenciesData.SoftCurrency;
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(-ConfigurationManager.Instance.TiersConfigs.TiersConfigByID[GameManager.Instance.CurrentSelectedTierId].Fee);
            UIHeader header = UIManager.Instance.Get<UIHeader>();
            if (header.gameObject.activeInHierarchy)
            {
                header.RemoveSoftCurrency(before, PlayerData.Instance.CurrenciesData.SoftCurrency);
            }
        }

        GolfAnalytics.Instance.OnMatchMakingEnd();
    }

    public void Signal_OnBtCancelRelease()
    {
        if (IsAnimating || playersReceived)
        {
            return;
        }

        GolfAnalytics.Instance.OnMatchMakingQuit();
        GolfAnalytics.Instance.OnMatchMakingEnd();

        GameManager.Instance.LeaveMatch();
        UIManager.Instance.Hide<UIMatchmaking>();
        UIManager.Instance.HideAll<UIPage>();
        UIManager.Instance.Show<UIMain>();
    }

    public override void OnBackButton()
    {
        Signal_OnBtCancelRelease();
    }

    private void AddSlot(int position, string name, bool hasFoundPlayer, string userId = "", bool isYou = false)
    {
        UIMatchmakingInfo slot = Instantiate(slotPrefab, slotsContainer);
        slot.gameObject.SetActive(true);
        slot.Setup(position, name, hasFoundPlayer, userId, isYou);
        slot.PlayEnterAnim();
        slots.Add(slot);
    }

    private void ClearSlots()
    {
        for (int i = 0; i < slots.Count; i++)
        {
            Destroy(slots[i].gameObject);
        }
        slots.Clear();
    }
}
