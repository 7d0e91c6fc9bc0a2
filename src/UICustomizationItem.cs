/*
 * Renders one customization item tile. Setup fills in the name, icon and rarity colours from the
 * item data and from a UI database entry keyed by rarity. SetupStatus then derives the new,
 * equipped and locked overlays from player data. A tile may belong to a card, passed in as
 * cardCustomizationItem; on a card it is never locked, and duplicate card items skip most of the
 * status update. Signal_OnRelease updates the player's new-item record, raises OnClick, refreshes
 * the status and forwards the release to the card.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizationItem : MonoBehaviour
{
    public Text tfName;
    public Image IcoImage;

    [SerializeField] private Image LeftImage;
    [SerializeField] private Image TopImage;
    [SerializeField] private Image VipBG;
    [SerializeField] private Image PremiumBG;
    public bool IsInShop;
    public bool IsToken;
    public GameObject LockedObj;
    public GameObject EquippedObj;
    public GameObject DuplicateObj;
    public GameObject PremiumGO;
    public GameObject VipGo;
    public GameObject IsNewGO;
    public Text TfDuplicate;
    public Text findMoreInChestTf;
    [SerializeField] private Text tfNew;
    [SerializeField] private Text lockedTf;
    [SerializeField] private Text tfEquipped;

    [HideInInspector]
    public int IndexInScroller;

    private CharacterCustomizationModelSO CustomizationModelSO;
    public Action<UICustomizationItem> OnClick;
    public Action<UICustomizationItem> OnUpgradeClick;
    public CustomizationItemData ItemData;

    public bool IsSectionPlaceholder;

    private UICardCustomizationItem cardCustomizationItem;

    /// <summary>
    /// Set only by SetupStatus and read by SetupAsLocked.
    /// </summary>
    private bool IsLocked = false;
    
    public void Setup(object itemData, UICardCustomizationItem cardCustomizationItem = null)
    {
        // The object must be a CustomizationItemData; any other type throws on this cast.
        ItemData = (CustomizationItemData)itemData;
        this.cardCustomizationItem = cardCustomizationItem;
        // Colours come from the database entry named after the rarity value.
        UICustomizationData uiData =DatabaseHandler.GetDatabaseOfType<UICustomizationsDatabase>().Get<UICustomizationData>(ItemData.Rarity.ToString());
        tfName.color = uiData.TitleTextColor;

        tfName.text = LocalizationManager.Instance.GetLocaleString(ItemData.Tag);
        // The icon comes from Model, else from OtherModel, else it is none; the case with no model
        // is logged below.
        IcoImage.sprite = ItemData.Model ? ItemData.Model.EquipIcon : ItemData.OtherModel ? ItemData.OtherModel.EquipIcon : null;
        IcoImage.preserveAspect = true;
        if (!ItemData.Model && !ItemData.OtherModel)
        {
            Debug.LogError("model is null " + ItemData.ID);
        }

        // Duplicate and locked overlays left from an earlier use of this tile are reset before the
        // status is recomputed.
        if (DuplicateObj != null)
        {
            DuplicateObj.SetActive(false);
        }

        if (TfDuplicate != null)
        {
            TfDuplicate.text = LocalizationManager.Instance.GetLocaleString("duplicate");
        }

        if (LockedObj != null)
        {
            if (LockedObj.activeSelf)
                LockedObj.SetActive(false);
        }

        LeftImage.color = uiData.LeftCornerColor;
        TopImage.color = uiData.TopCornerColor;
        

        // Premium and vip tiles each show only their own badge, tinted with the left-corner
        // colour; other rarities hide both badges. The activeSelf checks skip redundant SetActive
        // calls.
        if (ItemData.Rarity == CustomizationItemRarity.premium)
        {
            if (VipGo.activeSelf)
                VipGo.SetActive(false);
            if (!PremiumGO.activeSelf)
                PremiumGO.SetActive(true);
            PremiumBG.color = uiData.LeftCornerColor;
        }
        else if (ItemData.Rarity == CustomizationItemRarity.vip)
        {
            if (!VipGo.activeSelf)
                VipGo.SetActive(true);
            if (PremiumGO.activeSelf)
                PremiumGO.SetActive(false);
            VipBG.color = uiData.LeftCornerColor;
        }
        else
        {
            if (VipGo.activeSelf)
                VipGo.SetActive(false);
            if (PremiumGO.activeSelf)
                PremiumGO.SetActive(false);
        }
        
        SetupStatus();
    }

    public void SetupForCard(UICardCustomizationItem cardCustomizationItem)
    {
        // Centres the tile in its card parent with a fixed scale and a centred pivot.
        transform.localPosition = Vector3.zero;
        transform.localScale = new Vector3(0.8f,0.8f,1.2f);
        transform.localRotation = Quaternion.identity;
        RectTransform rect = GetComponent<RectTransform>();
        rect.pivot = Vector2.one * .5f;
        rect.anchoredPosition = new Vector2(0, 0);
    }

    /// <summary>
    /// Shows or hides the locked overlay from the IsLocked value set by SetupStatus.
    /// </summary>
    public void SetupAsLocked()
    {
        if (IsLocked)
        {
            DisplayLockItem();
        }
        else if (LockedObj != null && LockedObj.activeSelf)
        {
            LockedObj.SetActive(false);
        }
    }

    private void DisplayLockItem()
    {
        if (LockedObj != null && !LockedObj.activeSelf)
        {
            LockedObj.SetActive(true);
        }

        if (lockedTf != null)
        {
            lockedTf.text = LocalizationManager.Instance.GetLocaleString("menu_locked");
        }

        if (findMoreInChestTf != null)
        {
            findMoreInChestTf.text = LocalizationManager.Instance.GetLocaleString("equipment_locked");
        }
    }
    
    public void SetupStatus()
    {
        
        // A duplicate shown on a card only hides the equipped marker and returns, leaving the new
        // badge and the lock state as they were.
        bool isDuplicate = cardCustomizationItem != null && cardCustomizationItem.BoxItemRef.IsDuplicate;
        if (isDuplicate)
        {
            if (EquippedObj != null)
            {
                EquippedObj.SetActive(false);
            }

            return;
        }
        bool isEquipped = Manager<PlayerCustomizationDataManager>.Get().IsEquipped(1, ItemData.ID);

        if (IsNewGO != null)
        {
            IsNewGO.SetActive(PlayerData.Instance.UserProducts.IsNewItem(ItemData.ID));
        }

        if (EquippedObj != null)
        {
            // Section placeholders never show the equipped marker.
            EquippedObj.SetActive(isEquipped && !IsSectionPlaceholder);
        }

        if (tfEquipped != null)
        {
            tfEquipped.text = LocalizationManager.Instance.GetLocaleString("item_equipped").ToUpper();
        }

        if (tfNew != null)
        {
            tfNew.text = LocalizationManager.Instance.GetLocaleString("label_new").ToUpper();
        }

        // Locked means not owned, and applies only outside a card; a tile on a card is never
        // locked.
        this.IsLocked = (!PlayerData.Instance.UserProducts.IsProductOwned(ItemData.ID)) && cardCustomizationItem == null;
        SetupAsLocked();
    }

    public void ShowDuplicate()
    {
        DuplicateObj.SetActive(true);
    }

    public void Signal_OnRelease()
    {
        PlayerData.Instance.UserProducts.UpdateNewItems(ItemData.ID);
        GameAudioManager.Instance.PlaySound("click");

        // Status is refreshed after the OnClick handlers, so any changes they make to equipped or
        // new state show at once.
        OnClick?.Invoke(this);
        SetupStatus();
        if (cardCustomizationItem != null)
        {
            cardCustomizationItem.OnRelease();
        }
        
    }
}
