/*
 * Shows a reward popup for either a currency amount or a shop item, with its content set
 * beforehand through one of the static Setup overloads and read when the popup shows.
 * InvokeShowStart picks the currency or item branch and fills the title, description and icon.
 * Signal_OnContinueRelease, also reached through the back button, plays the collect sound and
 * effect, starts the currency feedback and schedules the close. When updateWallet is set, the
 * currency is credited once, either on collect or at the end of hiding, whichever runs first.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DALTETEC.Core;
using GamePB;

public class UIGenericPrizePopup : UIPopup
{

    #region PUBLIC VARIABLES

    public Text TfTitle;
    public Text TfAwardLabel;
    public Text TfRewardDescription;
    public Button continueBtn;
    public Text TfContinue;

    public Image BgSquaredImage;
    public Image IconProduct;

    public GameObject RaysRoot;
    public ParticleSystem ItemParticles;
    public GameObject CollectFxPlaceholder;
    public ParticleSystem CollectFxPrefab;
    public Transform SpawnPoint;

    /// <summary>
    /// Static, so Setup can run before any popup instance exists. Every instance shares these
    /// values until the next Setup call.
    /// </summary>
    private static int amount;
    private static bool isHardCurrency;
    private static bool isSoftOrHardCurrency;
    private static bool updateWallet;
    private static ProductData currentProductData;

    #endregion

    #region PRIVATE VARIABLES

    private static string title = null;
    private ParticleSystem collectFxParticleSystem = null;
    private bool collecting;

    private SpriteDatabase spriteDatabase = null;

    #endregion

    #region FAKE MONOBEHAVIOUR

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        // Clears the double-tap guard used by Signal_OnContinueRelease, so each showing can be
        // collected once.
        collecting = false;

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);

        Offset += 5;

        TfTitle.text = title;

        // Removes a child left on the icon by an earlier showing.
        if (IconProduct.transform.childCount > 0)
        {
            DestroyImmediate(IconProduct.transform.GetChild(0).gameObject);
        }

        Sprite content = null;

        // The sprite database is looked up once and cached for later showings.
        if( spriteDatabase == null )
        {
            spriteDatabase = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>();
        }

        // Acquiring currency
        if (isSoftOrHardCurrency)
        {
            if (ItemParticles != null)
                ItemParticles.gameObject.SetActive(false);

            if (RaysRoot != null)
                RaysRoot.SetActive(true);

            TfRewardDescription.text = amount.FormatGroupSeparator() + " " +
                                       (!isHardCurrency ? LocalizationManager.Instance.GetLocaleString("shop_softcurrency") : LocalizationManager.Instance.GetLocaleString("shop_hardcurrency"));

            // The int Setup overload never sets currentProductData, and InvokeHideEnd clears it.
            // Plain currency prizes therefore fall back to the fixed currency sprites here.
            if (currentProductData == null)
            {
                if (isHardCurrency)
                {
                    content = spriteDatabase.Get<Sprite>( "sp_HardCurrency_3");
                }
                else
                {
                    content = spriteDatabase.Get<Sprite>( "sp_SoftCurrency_3");
                }
            }
            else
            {
                content = spriteDatabase.Get<Sprite>( currentProductData.PurchaseImage);
            }

            IconProduct.sprite = content;
            IconProduct.SetNativeSize();
        }

        else
        {
            // The item branch reads currentProductData directly, so it needs the ProductData Setup
            // overload to have been called since the last hide.
            if (ItemParticles != null)
                ItemParticles.gameObject.SetActive(true);

            if (RaysRoot != null)
                RaysRoot.SetActive(false);

            content = spriteDatabase.Get<Sprite>(currentProductData.PurchaseImage);
            TfRewardDescription.text = " x " + currentProductData.Amount.FormatGroupSeparator();
        }

        IconProduct.sprite = content;
        IconProduct.SetNativeSize();
        IconProduct.color = Color.white;
        // Resizes the icon's rect to the sprite's pixel rect, so icons of different sizes keep
        // their own proportions.
        IconProduct.GetComponent<RectTransform>().sizeDelta = new Vector2(IconProduct.sprite.rect.width,
            IconProduct.sprite.rect.height);

        TfContinue.text = LocalizationManager.Instance.GetLocaleString("menu_collect");
        continueBtn.gameObject.SetActive(true);
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();

        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        // Clears the product so that a later int Setup call does not reuse it.
        currentProductData = null;

        // Credits here only if Signal_OnContinueRelease has not already done so. Clearing
        // updateWallet keeps the amount from being added twice.
        if (updateWallet && isSoftOrHardCurrency)
        {
            if (isHardCurrency)
            {
                PlayerData.Instance.CurrenciesData.AddHardCurrency(amount);
            }
            else
            {
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
            }
            updateWallet = false;
        }
    }

    /// <summary>
    /// Back counts as collecting, so the reward is still processed.
    /// </summary>
    public override void OnBackButton()
    {
        Signal_OnContinueRelease();
    }

    #endregion

    #region PUBLIC FUNCTIONS

    public static void Setup(string _title, string _descr, int _amount, bool _isHardCurrency, int _productIdx, bool _updateWallet)
    {
        // This overload always marks the prize as currency, so the item branch is never taken for
        // it.
        isSoftOrHardCurrency = true;
        title = _title;
        amount = _amount;
        isHardCurrency = _isHardCurrency;
        updateWallet = _updateWallet;
    }

    public static void Setup(string _title, string _descr, ProductData product, bool _updateWallet)
    {
        // A product from a section that is not a currency one (an item prize) takes the item branch.
        isSoftOrHardCurrency = product.ShopSection.ToLower().Contains("currency");
        title = _title;
        amount = product.Amount;
        // Section names are matched case-insensitively: "Shop_HardCurrency" counts as hard
        // currency, any other currency section as soft.
        isHardCurrency = product.ShopSection.ToLower().Contains("hardcurrency");
        updateWallet = _updateWallet;
        currentProductData = product;
    }

    protected void OnBackButtonAction()
    {
        Signal_OnContinueRelease();
    }
    public void Signal_OnContinueRelease()
    {
        // Ignores repeat taps while the close coroutine is pending.
        if (collecting) return;
        collecting = true;

        if (isHardCurrency)
        {
            GameAudioManager.Instance.PlaySound("collect_gems");
        }
        else
        {
            GameAudioManager.Instance.PlaySound("collect_coins");
        }

        var closeDelay = 1.2f;

        // StartCoroutine runs ClosePopupInternalDelayed up to its first yield at once. The header
        // refresh therefore happens before the wallet is credited further down.
        StartCoroutine(ClosePopupInternalDelayed(closeDelay));

        // The effect is instantiated once per popup instance, parented under the placeholder, and
        // reused on later collects.
        if (collectFxParticleSystem == null && CollectFxPrefab != null)
        {
            collectFxParticleSystem = Instantiate(CollectFxPrefab);
            collectFxParticleSystem.transform.SetParent(CollectFxPlaceholder.transform);
            collectFxParticleSystem.transform.localPosition = Vector3.zero;
            collectFxParticleSystem.transform.localRotation = Quaternion.identity;
        }

        if (collectFxParticleSystem != null)
        {
            collectFxParticleSystem.Play();
        }

        continueBtn.gameObject.SetActive(false);

        if (isSoftOrHardCurrency)
        {
            if (isHardCurrency)
            {
                // Reads the balance before crediting. If the balance is 100 and amount is 50, the
                // feedback starts at 100 and adds 50.
                var HardcurrencyStart = (int)(PlayerData.Instance.CurrenciesData.HardCurrency);
                UIManager.Instance.Show<UICurrencyFeedback>()
                    .AddCurrency(HardcurrencyStart, amount, UICurrency.CurrencyTypes.Hard, SpawnPoint.transform.position);
            }
            else
            {
                var SoftcurrencyStart = (int)PlayerData.Instance.CurrenciesData.SoftCurrency;
                UIManager.Instance.Show<UICurrencyFeedback>()
                    .AddCurrency(SoftcurrencyStart, amount, UICurrency.CurrencyTypes.Soft, SpawnPoint.transform.position);
            }
        }

        // Same once-only credit as InvokeHideEnd. The flag is cleared so that hiding does not add
        // the amount again.
        if (updateWallet && isSoftOrHardCurrency)
        {
            if (isHardCurrency)
            {
                PlayerData.Instance.CurrenciesData.AddHardCurrency(amount);
            }
            else
            {
                PlayerData.Instance.CurrenciesData.AddSoftCurrency(amount);
            }
            updateWallet = false;
        }
    }
    #endregion

    #region Extra funcitons
    public void SetExtraCallback(Action callback)
    {

    }
    #endregion

    #region PRIVATE FUNCTIONS

    /// <summary>
    /// Refreshes the header right away, then hides this popup after the delay (1.2 s from collect).
    /// </summary>
    private IEnumerator ClosePopupInternalDelayed(float delay)
    {
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        yield return new WaitForSeconds(delay);
        UIManager.Instance.Hide<UIGenericPrizePopup>();
    }

    #endregion
}
