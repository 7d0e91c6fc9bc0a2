/*
 * Top bar that shows soft and hard currency, the page title and option buttons, and routes
 * currency and option taps to shop sections or pages. Reward animations feed it: SetupCurrencyAnim
 * registers each animation by ID and records its starting total. Then each arriving currency
 * object calls AddSoftCurrencyOnArrive or AddHardCurrencyOnArrive, which raise the shown amount
 * step by step and snap it to the exact total when the animation's last object lands. Running sums
 * are shared across overlapping animations, and ResetAnims clears them once none remain. Spending
 * is shown by coroutines that count the amount down frame by frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using SBS.Core;
using UnityEngine.UI;

public class UIHeader : UISharedObject
{
	public enum Layout {
		AllButtons,
		ShowPageName, 
        ShowPageNameAndIcon, 
		HideNewsfeed
	}

    [SerializeField] Image HardCurrencyIcon; 
    [SerializeField] Image SoftCurrencyIcon;
    [SerializeField] Text SoftCurrencyText; 
    [SerializeField] Text HardCurrencyText; 
    [SerializeField] Text PageDescriptionText;
    [SerializeField] Image PageDescriptionIcon;
    [SerializeField] GameObject OptionsElement;
    [SerializeField] GameObject PageDescriptionElement;
    [SerializeField] GameObject PageDescriptionIconConainer;
    [SerializeField] GameObject NewsCurrencyButton;
    [SerializeField] GameObject SoftCurrencyPlusButton;
    [SerializeField] GameObject HardCurrencyPlusButton;
    [SerializeField] Animation SoftCurrencyAnim;
    [SerializeField] Animation HardCurrencyAnim;
    [SerializeField] Animation SoftCurrencyTextAnim;
    [SerializeField] Animation HardCurrencyTextAnim;

    private UICurrencyFeedback uiCurrencyFeedback;
    private UIShopPopup shopPopup;
    private UIFooter footer;
    /// <summary>
    /// Animations in flight, keyed by AnimationID. SetupCurrencyAnim adds entries, and each entry
    /// is removed when its last currency object arrives.
    /// </summary>
    private Dictionary<int, UICurrencyAnimationData> activeAnims = new Dictionary<int, UICurrencyAnimationData>();
    /// <summary>
    /// Sum of the amounts already shown for all soft animations in flight; adding it to
    /// softCurrencyAtStartAnim gives the displayed value. The hard fields work the same way.
    /// </summary>
    private ulong softCurrencySumDuringAnim;
    private ulong softCurrencyAtStartAnim;
    private ulong hardCurrencySumDuringAnim;
    private ulong hardCurrencyAtStartAnim;
    /// <summary>
    /// Lets the long coins sound play once per soft animation. It is cleared on the first arrival
    /// and set again when a soft animation completes.
    /// </summary>
    bool shouldPlayCoinsSound = true;
     
    protected override void InvokeShowStart() {
        base.InvokeShowStart();

        UpdateCurrency();

        // References are fetched lazily on the first show. GoToShopSection depends on them, so it
        // must not run before the header has been shown.
        if(shopPopup == null) {
            shopPopup = UIManager.Instance.Get<UIShopPopup>();
        }

        if(footer == null) {
            footer = UIManager.Instance.Get<UIFooter>();
        }
    }

    /// <summary>
    /// Example: ShowPageName hides the options, keeps the newsfeed and shows the page name without
    /// an icon. HideNewsfeed keeps the options and hides both the newsfeed and the page name.
    /// AllButtons shows only the options and the newsfeed.
    /// </summary>
    public void SetupLayout(Layout layout)
    {
        OptionsElement.SetActive(layout != Layout.ShowPageName && layout != Layout.ShowPageNameAndIcon);
        NewsCurrencyButton.SetActive(layout != Layout.HideNewsfeed);
        PageDescriptionElement.SetActive(layout == Layout.ShowPageName || layout == Layout.ShowPageNameAndIcon);
        PageDescriptionIconConainer.SetActive(layout == Layout.ShowPageNameAndIcon);
    }
    public void SetPageDescriptionText(string name) { PageDescriptionText.text = name; }
    public void SetPageDescriptionIcon(Sprite sprite) { PageDescriptionIcon.sprite = sprite; }

    public void Signal_OnBtNewsRelease()
    {
        if(FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch())
            return;
    }

    public void Signal_OnBtOptionRelease()
    {
        if(FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        UIManager.Instance.Show<UIOptionsPage>();
    }

    public void Signal_OnBtHardRelease() {
        if(FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        GoToShopSection("HardCurrency");
    }

    public void Signal_OnBtSoftRelease() {
        if(FriendsManager.Instance.Challenges.IsHostAndWaitingForMatch()) return;

        GoToShopSection("SoftCurrency");
    }

	/// <summary>
	/// Three routes. If the shop popup is already open, its info and deal-description popups are
	/// closed and it scrolls to the section. Otherwise, with the footer on screen, all popups are
	/// hidden and the full shop page opens. Without the footer, the shop popup opens with its own
	/// footer. The last two routes pass the section through the static AreaToBeShownAtStartup,
	/// which is set just before Show.
	/// </summary>
	public void GoToShopSection(string sectionName) {
		if(shopPopup.gameObject.activeInHierarchy) {
			UIManager.Instance.Hide<UIShopBoxInfoPopup>();
			UIManager.Instance.Hide<UIShopDealDescriptionPopup>();
			shopPopup.AnimateToSection(sectionName);
		} else {
			if(footer.gameObject.activeSelf) {
				UIManager.Instance.HideAll<UIPopup>();
				UIShopPopup.AreaToBeShownAtStartup = sectionName;
				UIManager.Instance.Show<UIShopPage>();
			} else {
				shopPopup.ToggleAddedFooter(true);
				UIShopPopup.AreaToBeShownAtStartup = sectionName;
				UIManager.Instance.Show<UIShopPopup>();
			}
		}
	}

	public Vector3 GetSoftCurrencyPosition() {
		return SoftCurrencyIcon.transform.position;
	}

	public Vector3 GetHardCurrencyPosition() {
		return HardCurrencyIcon.transform.position;
	}

    public void UpdateCurrency()
    {
        if (PlayerData.Instance != null && PlayerData.Instance.CurrenciesData != null)
        {
            SoftCurrencyText.text = PlayerData.Instance.CurrenciesData.SoftCurrency.FormatGroupSeparator();
            HardCurrencyText.text = PlayerData.Instance.CurrenciesData.HardCurrency.FormatGroupSeparator();
        }
    }

    public void PlayBounceAnimSoftCurrency() {
        SoftCurrencyAnim.Rewind();
        GameUtils.Reset(SoftCurrencyAnim);
        SoftCurrencyAnim.Play();
    }

    public void PlayTextAnimSoftCurrency() {
        SoftCurrencyTextAnim.Rewind();
        GameUtils.Reset(SoftCurrencyTextAnim);
        SoftCurrencyTextAnim.Play();
    }

	/// <summary>
	/// SetupCurrencyAnim must have registered animData.AnimationID first, because the dictionary
	/// indexer throws KeyNotFoundException for an unknown ID. Calls for any other currency type are
	/// ignored.
	/// </summary>
	public void AddSoftCurrencyOnArrive(UICurrencyAnimationData animData) {
		if(animData.AnimCurrencyType != UICurrency.CurrencyTypes.Soft) {
            return;
        }

        if (shouldPlayCoinsSound) {
            GameAudioManager.Instance.PlaySound("reward_coins_increase_long", false);
            shouldPlayCoinsSound = false;
        }

        GameAudioManager.Instance.PlaySound("reward_coins_increase_single", 0.8f);

		// Each arrival counts one object down and adds its partial amount both to the animation's
		// total and to the shared running sum.
		activeAnims[animData.AnimationID].CurrencyObjectsNumber--;
		activeAnims[animData.AnimationID].TotalAdded += (ulong)animData.PartialToAdd;
		softCurrencySumDuringAnim += (ulong)animData.PartialToAdd;
        SoftCurrencyText.text = (softCurrencyAtStartAnim + softCurrencySumDuringAnim).FormatGroupSeparator();

        // On the last object, the text snaps to TotalBeforeAdding plus AmountToAdd, and the
        // running sum swaps the partials for the exact amount so overlapping animations stay
        // right. Example: AmountToAdd 100 delivered in three partials of 33 leaves TotalAdded at
        // 99; the sum then loses 99 and gains 100.
        if (activeAnims[animData.AnimationID].CurrencyObjectsNumber <= 0) {
            SoftCurrencyText.text = (activeAnims[animData.AnimationID].TotalBeforeAdding + activeAnims[animData.AnimationID].AmountToAdd).FormatGroupSeparator();
            softCurrencySumDuringAnim -= activeAnims[animData.AnimationID].TotalAdded;
            softCurrencySumDuringAnim += activeAnims[animData.AnimationID].AmountToAdd;
            activeAnims.Remove(animData.AnimationID);
            shouldPlayCoinsSound = true;
        }

        // Bounce and text animations replay on every arrival. ResetAnims then clears the shared
        // state if this was the last animation in flight.
        PlayBounceAnimSoftCurrency();
        PlayTextAnimSoftCurrency();
        ResetAnims();
    }

    public void PlayBounceAnimHardCurrency() {
        HardCurrencyAnim.Rewind();
        GameUtils.Reset(HardCurrencyAnim);
        HardCurrencyAnim.Play();
    }

    public void PlayTextAnimHardCurrency() {
        HardCurrencyTextAnim.Rewind();
        GameUtils.Reset(HardCurrencyTextAnim);
        HardCurrencyTextAnim.Play();
    }

	public void AddHardCurrencyOnArrive(UICurrencyAnimationData animData) {
        if(animData.AnimCurrencyType != UICurrency.CurrencyTypes.Hard) {
            return;
        }

        // Hard currency plays one sound per arrival, with no once-per-animation guard.
        GameAudioManager.Instance.PlaySound("reward_gems_increase", false);

        activeAnims[animData.AnimationID].CurrencyObjectsNumber--;
        activeAnims[animData.AnimationID].TotalAdded += (ulong)animData.PartialToAdd;
        hardCurrencySumDuringAnim += (ulong)animData.PartialToAdd;
        HardCurrencyText.text = (hardCurrencyAtStartAnim + hardCurrencySumDuringAnim).FormatGroupSeparator();

        if(activeAnims[animData.AnimationID].CurrencyObjectsNumber == 0) {
            HardCurrencyText.text = (activeAnims[animData.AnimationID].TotalBeforeAdding + activeAnims[animData.AnimationID].AmountToAdd).FormatGroupSeparator();
            hardCurrencySumDuringAnim -= activeAnims[animData.AnimationID].TotalAdded;
            hardCurrencySumDuringAnim += activeAnims[animData.AnimationID].AmountToAdd;
            activeAnims.Remove(animData.AnimationID);
        }

        PlayBounceAnimHardCurrency();
        PlayTextAnimHardCurrency();
        ResetAnims();
    }

    /// <summary>
    /// Runs after every arrival but acts only when no animation is left. It hides the currency
    /// feedback and zeroes both running sums, so the next animation starts from its own recorded
    /// start value.
    /// </summary>
    public void ResetAnims() {
        if(activeAnims.Count == 0) {
            UIManager.Instance.Hide<UICurrencyFeedback>();
            hardCurrencySumDuringAnim = 0;
            softCurrencySumDuringAnim = 0;
            activeAnims.Clear();
        }
    }

    /// <summary>
    /// Any type other than Soft is treated as hard. Dictionary.Add throws ArgumentException if the
    /// ID is already in flight, so each animation needs a unique ID.
    /// </summary>
    public void SetupCurrencyAnim(UICurrency.CurrencyTypes currencyType, UICurrencyAnimationData animData) {
        if(currencyType == UICurrency.CurrencyTypes.Soft) {
            softCurrencyAtStartAnim = animData.TotalBeforeAdding;
        } else {
            hardCurrencyAtStartAnim = animData.TotalBeforeAdding;
        }

        activeAnims.Add(animData.AnimationID, animData);
    }

    public void EnableSoftCurrencyButton(bool enabled)
    {
        SoftCurrencyPlusButton.SetActive(enabled);
    }

    public void EnableHardCurrencyButton(bool enabled)
    {
        HardCurrencyPlusButton.SetActive(enabled);
    }

    /// <summary>
    /// Toggles both plus buttons together.
    /// </summary>
    public void EnableCurrencyButtons(bool enabled)
    {
        EnableSoftCurrencyButton(enabled);
        EnableHardCurrencyButton(enabled);
    }

	public void RemoveHardCurrency(ulong initialValue, ulong finalValue) {
		StartCoroutine(DecreaseHardCurrency(initialValue, finalValue));
	}

	private IEnumerator DecreaseHardCurrency(ulong initialValue, ulong finalValue) {
		ulong currentValue = initialValue;
		// The step spreads the drop over about 60 frames, with at least 1 per frame. Example: 1000
		// to 400 gives 600 / 60 = 10 per frame. The currentValue < step check stops before the
		// ulong subtraction could wrap below zero. If finalValue is not below initialValue, the
		// loop is skipped. Either way, the last line shows finalValue exactly.
		int step = Mathf.Max((int)((float)initialValue - (float)finalValue) / 60, 1);
		while(currentValue > finalValue) {
			if(currentValue < (ulong)step) {
				break;
			}
			currentValue -= (ulong)step;
			HardCurrencyText.text = currentValue.FormatGroupSeparator();
			yield return null;
		}
		HardCurrencyText.text = finalValue.FormatGroupSeparator();
	}

	public void RemoveSoftCurrency(ulong initialValue, ulong finalValue) {
		StartCoroutine(DecreaseSoftCurrency(initialValue, finalValue));
	}

	private IEnumerator DecreaseSoftCurrency(ulong initialValue, ulong finalValue) {
		ulong currentValue = initialValue;
		// Same scheme as the hard version, but over about 23 frames with at least 3 per frame.
		// Example: 1000 to 400 gives 600 / 23 = 26 per frame.
		int step = Mathf.Max((int)((float)initialValue - (float)finalValue) / 23, 3);
		while(currentValue > finalValue) {
			if(currentValue < (ulong)step) { 
				break;
			}
			currentValue -= (ulong)step;
			SoftCurrencyText.text = currentValue.FormatGroupSeparator();
			yield return null;
		}
		SoftCurrencyText.text = finalValue.FormatGroupSeparator();
	}
}
