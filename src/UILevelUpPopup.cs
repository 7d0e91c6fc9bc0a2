/*
 * Shows the level-up reward and any gameplay tier unlocked at that level. SetupReward must be
 * called with the new level: it reads the progression entry at level - 1, picks the reward, then
 * fills the panel. Collecting plays a sound, starts the currency feedback from the current
 * balance, credits the reward and hides the panel after 0.6 s. Close and back both route to
 * collect, so the reward is credited whichever way the panel is left.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UILevelUpPopup : UIPopup
{
    #region PRIVATE VARIABLES

    [SerializeField] private Text TfCongrats;
    [SerializeField] private Text TfLevelUp;
    [SerializeField] private Text TfLevel;
    [SerializeField] private Text TfCollectBtn;

    [SerializeField] private Text TfRewardLabel;
    [SerializeField] private Text TfRewardAmount;
    [SerializeField] private Text TfLevelUnlock;
    [SerializeField] private Button CollectBtn;

    [SerializeField] private GameObject IconHardCurrGO;
    [SerializeField] private GameObject IconSoftCurrGO;
    [SerializeField] private GameObject RewardContainer;

    private int levelUpValue;
    private int levelUpRewardAmount;
    private bool isHardCurrency;

    #endregion

    #region FAKE MONOBEHAVIOUR

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
    }

    #endregion

    #region PUBLIC FUNCTIONS

    public void SetupReward(int _levelUpValue)
    {
        levelUpValue = _levelUpValue;

        // Level 1 reads entry 0, so the level must be at least 1 and have an entry.
        int SoftReward = ConfigurationManager.Instance.XpProgressionConfigsHandler.progressDictionary[levelUpValue - 1].SoftCurrencyAward;
        int HardReward = ConfigurationManager.Instance.XpProgressionConfigsHandler.progressDictionary[levelUpValue - 1].HardCurrencyAward;

        // Soft reward wins when both are positive, and icon and sound follow it.
        levelUpRewardAmount = (SoftReward > 0) ? SoftReward : HardReward;
        // Hard currency is chosen only when soft is not positive and hard is. With soft 0 and hard
        // 5, the reward is 5 hard. With both at 0, the reward is 0 soft.
        isHardCurrency = (SoftReward <= 0 && HardReward > 0) ? true : false;

        SetupPanel();
    }

    #endregion

    #region SIGNAL HANDLERS

    public void Signal_OnCloseRelease()
    {
        Signal_OnCollectRelease();
    }

    public override void OnBackButton()
    {
        Signal_OnCloseRelease();
    }

    public void Signal_OnCollectRelease()
    {
        // The button is deactivated below, so a second call after collecting returns here without
        // crediting again.
        if (!CollectBtn.interactable || !CollectBtn.gameObject.activeSelf) return;

        if(isHardCurrency)
        {
            GameAudioManager.Instance.PlaySound("collect_gems");
        }
        else
        {
            GameAudioManager.Instance.PlaySound("collect_coins");
        }

        CollectBtn.gameObject.SetActive(false);
        CollectBtn.interactable = false;

        UIManager uimanager = UIManager.Instance;
        UIHeader header = uimanager.Show<UIHeader>();

        if(isHardCurrency)
        {
            // The feedback is fed the balance before AddHardCurrency, so it animates from the old
            // total.
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)PlayerData.Instance.CurrenciesData.HardCurrency, levelUpRewardAmount, UICurrency.CurrencyTypes.Hard, IconHardCurrGO.transform.position);
            PlayerData.Instance.CurrenciesData.AddHardCurrency(levelUpRewardAmount);
        }
        else
        {
            UIManager.Instance.Show<UICurrencyFeedback>().AddCurrency((int)PlayerData.Instance.CurrenciesData.SoftCurrency, levelUpRewardAmount, UICurrency.CurrencyTypes.Soft, IconSoftCurrGO.transform.position);
            PlayerData.Instance.CurrenciesData.AddSoftCurrency(levelUpRewardAmount);
        }

        // A zero reward still passes through here and credits 0.
        StartCoroutine(ClosePopupInternalDelayed(0.6f));
    }
    #endregion

    #region PRIVATE FUNCTIONS

    private void SetupPanel()
    {
        GameAudioManager.Instance.PlaySound("menu_panel");
        GameAudioManager.Instance.PlaySound("menu_congratulation_panel");

        //Setup currency icon type
        if (isHardCurrency)
        {
            IconHardCurrGO.SetActive(true);
            IconSoftCurrGO.SetActive(false);
        }
        else
        {
            IconSoftCurrGO.SetActive(true);
            IconHardCurrGO.SetActive(false);
        }

        // Reward setup
        Text TfReward = TfRewardLabel;
        Text TfRewardNum = TfRewardAmount;

        // Always show reward
        RewardContainer.SetActive(true);
        // With a zero reward, the label and amount are hidden and the button reads "continue"
        // instead of "collect".
        TfReward.gameObject.SetActive(levelUpRewardAmount > 0);
        TfRewardNum.gameObject.SetActive(levelUpRewardAmount > 0);

        TfCongrats.text = LocalizationManager.Instance.GetLocaleString("levelup_title");
        TfLevelUp.text = LocalizationManager.Instance.GetLocaleString("levelup_descr");
        TfReward.text = LocalizationManager.Instance.GetLocaleString("levelup_reward");
        TfCollectBtn.text = (levelUpRewardAmount > 0) ? LocalizationManager.Instance.GetLocaleString("menu_collect") : LocalizationManager.Instance.GetLocaleString("menu_continue");
        TfLevel.text = levelUpValue.ToString();

		TierConfig TierConfigByLevel = null;
		// Takes the first tier, in dictionary order, whose LevelLock equals the new level.
		foreach (var tier in ConfigurationManager.Instance.TiersConfigs.TiersConfigByID)
		{
			if (tier.Value.LevelLock.Equals (levelUpValue)) 
			{
				TierConfigByLevel = tier.Value;
				break;
			}
		}

		if (TierConfigByLevel != null) {

			// The locale key is DisplayName, plus "_2" when PackageName contains "2", plus
			// "_title". "city" becomes "city_2_title".
			string str = TierConfigByLevel.DisplayName;
			if (TierConfigByLevel.PackageName.Contains ("2"))
				str += "_2";
			str += "_title";

			TfLevelUnlock.text = LocalizationManager.Instance.GetLocaleString("unlock_gameplay_descr") + "\n" + LocalizationManager.Instance.GetLocaleString (str);
			TfLevelUnlock.transform.parent.gameObject.SetActive (true);
		} else {
			
			// With no tier unlocked at this level, the whole unlock block is hidden.
			TfLevelUnlock.transform.parent.gameObject.SetActive (false);
		}

        TfRewardNum.text = levelUpRewardAmount.ToString();

        CollectBtn.gameObject.SetActive(true);
        CollectBtn.interactable = true;
    }

    private void ClosePopupInternal()
    {
        UIManager.Instance.Hide<UILevelUpPopup>();
    }

    private IEnumerator ClosePopupInternalDelayed(float delay)
    {
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UILevelUpPopup>();
    }

    #endregion
}
