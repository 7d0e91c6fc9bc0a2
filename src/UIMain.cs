using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The main menu: header, footer on Home, the game modes and the player's profile. Popups that
/// waited for the menu open when it shows.
/// </summary>
public class UIMain : UIPage
{
    // The four timed box slots; slot i shows the bag in server slot i.
    [SerializeField] private UIBoxItem[] boxSlots;

    private float nextBoxRefresh;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        UIManager uiManager = UIManager.Instance;
        UIHeader header = uiManager.Get<UIHeader>();
        if (!header.gameObject.activeInHierarchy)
        {
            uiManager.Show<UIHeader>();
        }
        header.SetupLayout(UIHeader.Layout.AllButtons);
        UIFooter footer = uiManager.Get<UIFooter>();
        if (!footer.gameObject.activeInHierarchy)
        {
            uiManager.Show<UIFooter>();
        }
        footer.SelectButton(FooterButtonIds.HOME);
        uiManager.Get<UISharedBackground>().SkipAnimation = true;
        uiManager.Show<UISharedBackground>();
        UpdateInterface();
        uiManager.UIPopupPriorityManager.ShowPendingPopups();
    }

    /// <summary>
    /// Called through BroadcastMessage when the bags change: an empty slot is hidden.
    /// </summary>
    public void UpdateInterface()
    {
        List<TimedBox> boxes = Manager<BoxesManager>.Get().GetTimedBoxes();
        for (int i = 0; i < boxSlots.Length; i++)
        {
            TimedBox box = boxes.Find(b => b.slot == i);
            boxSlots[i].gameObject.SetActive(box != null);
            boxSlots[i].Setup(box);
        }
    }

    // The running timer counts down and a bag whose timer ended turns ready.
    protected override void Update()
    {
        base.Update();
        if (Time.realtimeSinceStartup < nextBoxRefresh)
        {
            return;
        }
        nextBoxRefresh = Time.realtimeSinceStartup + 1f;
        foreach (UIBoxItem slot in boxSlots)
        {
            if (slot.gameObject.activeSelf)
            {
                slot.SetupStatus(true);
            }
        }
    }

    protected override void InvokeHideEnd()
    {
        UIManager.Instance.Hide<UISharedBackground>();
        base.InvokeHideEnd();
    }

    /// <summary>
    /// Back on the main menu asks whether to quit the app.
    /// </summary>
    public override void OnBackButton()
    {
        GolfBackButton.Instance.QuitGame();
    }

    /// <summary>
    /// Picks the game mode ("standard" or "rush") and opens its tiers.
    /// </summary>
    public void Signal_OnBtModeRelease(string mode)
    {
        GameManager.GameplayTypes gameplayType;
        if (!System.Enum.TryParse(mode, out gameplayType) || (gameplayType != GameManager.GameplayTypes.standard && gameplayType != GameManager.GameplayTypes.rush))
        {
            return;
        }
        GameManager.Instance.SelectedGameplayType = gameplayType;
        UIManager.Instance.Show<UITiersPage>();
    }

    /// <summary>
    /// The free coins, free chest and video prizes.
    /// </summary>
    public void Signal_OnBtFreeCoinsRelease()
    {
        UIManager.Instance.Show<UIFreeCoinsPopup>();
    }

    public void Signal_OnBtProfileRelease()
    {
        UIManager.Instance.Show<UIUserProfilePage>();
    }
}
