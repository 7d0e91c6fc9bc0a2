/*
 * Lists "system" followed by every language key in the configuration as items in a pooled
 * scroller, and lets the player pick one. Clicking an item only changes selectedLangId and the
 * highlighting. Confirm calls ChangeLanguage when the choice differs from the saved language, and
 * close discards the choice. The scroll position at the last click is kept on the instance, so
 * reopening the panel returns to it; otherwise the list starts near the selected language.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class UILanguagePanel : UIPopup
{
    /// <summary>
    /// Static flag that mutes the panel sound for one showing. InvokeHideEnd resets it.
    /// </summary>
    public static bool NoEnterAnim = false;

    public const string DEFAULT_LANGUAGE_ICON = "DEFAULT";

    #region PUBLIC_VARIABLES

    public Image CurrentFlag;
    public Text TfCurrentLanguage;

    public GameObject LanguageItemPrefab;
    public Text TfConfirm;
    public RectTransform ScrollerContentRectTransform;
    public ScrollerController ScrollerController;

    [HideInInspector]
    public List<UILanguageItem> LanguageItems;

    #endregion

    #region PRIVATE_VARIABLES

    private string selectedLangId;

    /// <summary>
    /// Stays -1 until a language is clicked. InvokeShowStart then restores this scroll index
    /// instead of deriving one from the selection.
    /// </summary>
    private int lastScrollItemIdxChangingLang = -1;

    #endregion

    #region FAKE MONOBEHAVIOUR

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        TfConfirm.text = LocalizationManager.Instance.GetLocaleString("menu_confirm");

        List<string> langsList = new List<string>();

        //Add the system language option as the first one
        langsList.Add("system");

        foreach (KeyValuePair<string, Dictionary<string, string>> langDefs in ConfigurationManager.Instance.LanguagesConfigHandler.LanguageDictionary)
        {
            langsList.Add(langDefs.Key);
        }

        LanguageItems = new List<UILanguageItem>();

        int langItemPoolSize = ScrollerController.ItemsPoolSize();

        int attachedItemIdx = 0;

        // Pooled items are reused first and the prefab fills the rest. With a pool of 6 and 9
        // languages, items 0–5 come from the pool and 3 are instantiated.
        for (int i = 0; i < langsList.Count; i++)
        {
            GameObject langItem;

            if (attachedItemIdx < langItemPoolSize)
            {
                langItem = ScrollerController.GetItemFromPool(attachedItemIdx, true);

                langItem.name = "language_" + langsList[i];
            }
            else
            {
                langItem = Instantiate(LanguageItemPrefab, Vector3.zero, Quaternion.identity);

                langItem.name = "language_" + langsList[i];

                langItem.transform.SetParent(ScrollerContentRectTransform, false);

                RectTransform langItemRectTransform = langItem.GetComponent<RectTransform>();
                langItemRectTransform.anchoredPosition = new Vector2(0f, 0f);
                langItemRectTransform.localScale = Vector3.one;
            }

            attachedItemIdx++;

            UILanguageItem langItemComp = langItem.GetComponent<UILanguageItem>();
            langItemComp.languagePanel = this;
            langItemComp.langId = langsList[i];
            langItemComp.tfLabel.text = langsList[i].Equals( "system") ? LocalizationManager.Instance.GetLocaleString( "language_system_language") : ConfigurationManager.Instance.LanguagesConfigHandler.GetLanguageData(langsList[i], "languageName");
            langItemComp.flagImage.sprite = GetFlagSprite(langsList[i]);

            LanguageItems.Add(langItemComp);
        }

        // Detaches pool slots beyond the language count. With a pool of 6 and 4 languages, slots 5
        // and 4 are detached.
        for (int i = langItemPoolSize - 1; i >= langsList.Count; i--)
        {
            ScrollerController.DeattachChild(i);
        }

        ScrollerController.Init(langsList.Count);
        // The drag range ends at count - 4 + 0.45: for 10 languages 6.45, and never below 0.45.
        ScrollerController.SetupMinMaxDragIdx(-0.45f, Mathf.Max(0.45f, langsList.Count - 4 + 0.45f));

        selectedLangId = LocalizationManager.Instance.SavedLangId;

        // A saved id that is not "system" and not defined falls back to "en".
        if (selectedLangId != "system" && !LocalizationManager.Instance.LanguageIsDefined(selectedLangId))
        {
            selectedLangId = "en";
        }

        int selectedLangIdx = UpdateLanguageItems();

        int scrollItemIdxAtStart = lastScrollItemIdxChangingLang;

        if(scrollItemIdxAtStart < 0)
        {
            // Starts one row above the selected item, capped at count - 4. With 10 languages,
            // selection 3 gives 2, selection 8 gives 6, and selection 0 stays 0.
            scrollItemIdxAtStart = selectedLangIdx;

            if (scrollItemIdxAtStart > langsList.Count - 4)
            {
                scrollItemIdxAtStart = langsList.Count - 4;
            }
            else if(scrollItemIdxAtStart > 0)
            {
                scrollItemIdxAtStart--;
            }
        }

        ScrollerController.SetScrollActualItemIdx(scrollItemIdxAtStart);

        CurrentFlag.sprite = GetFlagSprite(selectedLangId);
        
        TfCurrentLanguage.text = selectedLangId.Equals("system") ? LocalizationManager.Instance.GetLocaleString("language_system_language") : ConfigurationManager.Instance.LanguagesConfigHandler.GetLanguageData(selectedLangId, "languageName");

        if( !NoEnterAnim)
        {
            GameAudioManager.Instance.PlaySound("menu_panel");
        }
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
        NoEnterAnim = false;
    }

    #endregion

    #region PUBLIC_FUNCTIONS

    /// <summary>
    /// Only marks the choice; nothing is applied until Signal_OnConfirmRelease.
    /// </summary>
    public void OnLanguageClick(UILanguageItem languageItem)
    {
        selectedLangId = languageItem.langId;
        UpdateLanguageItems();

        lastScrollItemIdxChangingLang = ScrollerController.GetActualItemIdx();
    }

    #endregion

    #region PRIVATE_FUNCTIONS

    private Sprite GetFlagSprite(string langId)
    {
        Sprite flagSprite = null;

        // "system" resolves to the device language's icon, or to DEFAULT when that language is not
        // defined.
        if (langId.Equals("system"))
        {
            if (LocalizationManager.Instance.LanguageIsDefined(LocalizationManager.Instance.SystemLangId))
            {
                string languageId = LocalizationManager.Instance.SystemLangId;

                // Ids longer than two characters are cut to two before the icon lookup: the last
                // two when the two-argument LanguageIsDefined check passes, otherwise the first
                // two. For "pt_BR" that gives "BR" or "pt".
                if (LocalizationManager.Instance.SystemLangId.Length > 2)
                {
                    if (LocalizationManager.Instance.LanguageIsDefined(LocalizationManager.Instance.SystemLangId, true))
                    {
                        languageId = LocalizationManager.Instance.SystemLangId.Substring(LocalizationManager.Instance.SystemLangId.Length - 2, 2);
                    }
                    else
                    {
                        languageId = LocalizationManager.Instance.SystemLangId.Substring(0, 2);
                    }

                    string iconName = ConfigurationManager.Instance.LanguagesConfigHandler.GetLanguageData(languageId, "languageIcon");

                    if (string.IsNullOrEmpty(iconName))
                    {
                        iconName = DEFAULT_LANGUAGE_ICON;
                    }

                    flagSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(iconName);

                    // When the icon name has no sprite, the lookup is retried with the name in
                    // upper case. Only this longer-id path retries.
                    if (flagSprite == null)
                    {
                        flagSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(iconName.ToUpper());
                    }
                }
                else
                {
                    string iconName = ConfigurationManager.Instance.LanguagesConfigHandler.GetLanguageData(languageId, "languageIcon");

                    if(string.IsNullOrEmpty(iconName))
                    {
                        iconName = DEFAULT_LANGUAGE_ICON;
                    }

                    flagSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(iconName);
                }
            }
            else
            {
                flagSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(DEFAULT_LANGUAGE_ICON);
            }
        }
        else
        {
            // A language without a configured icon name uses the DEFAULT sprite.
            string iconName = ConfigurationManager.Instance.LanguagesConfigHandler.GetLanguageData(langId, "languageIcon");

            if (string.IsNullOrEmpty(iconName))
            {
                iconName = DEFAULT_LANGUAGE_ICON;
            }

            flagSprite = DatabaseHandler.GetDatabaseOfType<SpriteDatabase>().Get<Sprite>(iconName);
        }

        return flagSprite;
    }

    private void ClosePopupInternal()
    {
        UIManager.Instance.Hide<UILanguagePanel>();
    }

    /// <summary>
    /// Highlights the item matching selectedLangId and returns its index, or 0 when none match. The
    /// "system" label and flag are refreshed each time.
    /// </summary>
    private int UpdateLanguageItems()
    {
        int selectedLangIdx = 0;

        for (int i = 0, len = LanguageItems.Count; i < len; i++)
        {
            UILanguageItem langItem = LanguageItems[i];

            bool isSelected = selectedLangId == langItem.langId;

            if (isSelected)
            {
                selectedLangIdx = i;
            }

            langItem.SetSelected(isSelected);

            if (langItem.langId.Equals("system"))
            {
                langItem.tfLabel.text = LocalizationManager.Instance.GetLocaleString("language_system_language");
                langItem.flagImage.sprite = GetFlagSprite(langItem.langId);
            }
        }

        return selectedLangIdx;
    }

    #endregion

    #region SIGNAL_HANDLERS

    public void Signal_OnCloseRelease()
    {
        ClosePopupInternal();
    }

    public void Signal_OnConfirmRelease()
    {
        // Calls ChangeLanguage only when the choice differs from the saved id; otherwise it just
        // closes.
        if (LocalizationManager.Instance.SavedLangId != selectedLangId)
        {
            LocalizationManager.Instance.ChangeLanguage(selectedLangId);
        }

        ClosePopupInternal();
    }

    #endregion
}
