/*
 * Runs one box opening: Setup resets the page and hands it to the 3D box, and the cards are built
 * only once OpenBox has set opened and SetItems has supplied a non-empty list, whichever comes
 * last. Each item becomes a club or customization card under CardsRoot, and Continue appears only
 * after that. The clubs equipped at Setup are kept so they can be read back through
 * GetClubOnEnter.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The box opening: the 3D box appears, a tap opens it and the won cards are laid out; Continue
/// goes back to the menu.
/// </summary>
public class UIOpenBoxPage : UIPage
{
    public enum FromPrizeSituation
    {
        TimedBox,
        FreeChest,
        ProgressiveReward
    }

    [SerializeField] private OpenBoxes3DElements elements;
    [SerializeField] private UICardClubItem cardClubPrefab;
    [SerializeField] private UICardCustomizationItem cardCustomizationPrefab;
    [SerializeField] private GameObject btContinue;

    private BoxCategory category;
    private List<BoxItem> items = new List<BoxItem>();
    private bool opened;
    private readonly Dictionary<TerrainType, Club> clubsOnEnter = new Dictionary<TerrainType, Club>();
    private readonly List<UICardClubItem> clubCards = new List<UICardClubItem>();
    private readonly List<UICardCustomizationItem> customizationCards = new List<UICardCustomizationItem>();

    public void Setup(BoxCategory category, FromPrizeSituation situation)
    {
        this.category = category;
        // A fresh empty list, so an OpenBox that comes before SetItems finds nothing to show and
        // waits.
        items = new List<BoxItem>();
        opened = false;
        // Cards left from an earlier call are removed before a new opening starts.
        DestroyCards();
        btContinue.SetActive(false);

        // The clubs worn on entry, put back when a card's club is taken off again.
        clubsOnEnter.Clear();
        foreach (TerrainType terrain in Enum.GetValues(typeof(TerrainType)))
        {
            // The indexer overwrites existing entries, so calling Setup again refreshes each
            // terrain without a duplicate-key error.
            clubsOnEnter[terrain] = Manager<ClubsManager>.Get().GetEquippedClubForTerrainType(terrain);
        }

        elements.Box3DRef.SetPage(this);
        elements.Box3DRef.Setup(category);
        GolfAnalytics.Instance.OnOpenChestPageEnter();
    }

    /// <summary>
    /// The items may arrive before or after the tap; the cards appear once both happened.
    /// </summary>
    public void SetItems(List<BoxItem> boxItems)
    {
        items = boxItems;
        if (opened)
        {
            ShowCards();
        }
    }

    public Club GetClubOnEnter(TerrainType terrain)
    {
        Club club;
        // Null for a terrain that was not recorded at Setup.
        return clubsOnEnter.TryGetValue(terrain, out club) ? club : null;
    }

    public void OpenBox()
    {
        opened = true;
        ShowCards();
    }

    public void RefreshCards()
    {
        // Redraws each card's status in place, without rebuilding the cards.
        clubCards.ForEach(card => card.ClubItem.SetupStatus());
        customizationCards.ForEach(card => card.Item.SetupStatus());
    }

    public void Signal_OnContinueRelease()
    {
        GolfAnalytics.Instance.OnOpenChestPageExit();
        UIManager.Instance.Show<UIMain>();
    }

    private void ShowCards()
    {
        // An empty list means there is nothing to show yet; the cards wait for the other of
        // SetItems and OpenBox.
        if (items.Count == 0)
        {
            return;
        }
        // Clearing first keeps a second call, such as a second SetItems after the tap, from
        // doubling the cards.
        DestroyCards();
        foreach (BoxItem item in items)
        {
            if (item.Type == BoxItem.BoxItemType.clubQuantity)
            {
                // Takes the first club whose QuantityId matches the item; an item with no match
                // gets no card.
                Club club = Manager<ClubsManager>.Get().GetClubList().Find(c => c.Config.QuantityId == item.ItemId);
                if (club != null)
                {
                    UICardClubItem card = Instantiate(cardClubPrefab, elements.CardsRoot);
                    card.gameObject.SetActive(true);
                    card.Setup(item, club);
                    clubCards.Add(card);
                }
            }
            else if (item.Type == BoxItem.BoxItemType.customization)
            {
                CustomizationItemData data = Manager<CharacterCustomizationManager>.Get().GetCustomizationItem(item.ItemId);
                if (data != null)
                {
                    UICardCustomizationItem card = Instantiate(cardCustomizationPrefab, elements.CardsRoot);
                    card.gameObject.SetActive(true);
                    card.Setup(item, data);
                    customizationCards.Add(card);
                }
            }
        }
        // Analytics gets the whole item list, including items that produced no card.
        GolfAnalytics.Instance.OnChestOpened(category, items);
        btContinue.SetActive(true);
    }

    private void DestroyCards()
    {
        // Destroy runs before Clear, because Clear would drop the references needed to destroy the
        // card objects.
        clubCards.ForEach(card => Destroy(card.gameObject));
        customizationCards.ForEach(card => Destroy(card.gameObject));
        clubCards.Clear();
        customizationCards.Clear();
    }
}
