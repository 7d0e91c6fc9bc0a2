using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The tier cards of one game mode in a scroller, with left and right buttons.
/// </summary>
public class UITiersScroller : MonoBehaviour
{
    public ScrollerController scrollerController;
    public Button btScrollLeft;
    public Button btScrollRight;
    public UITierItem TierItemPrefab;

    public List<TierConfig> tierEntries = new List<TierConfig>();

    private readonly List<UITierItem> items = new List<UITierItem>();

    private void Awake()
    {
        // The card template stays hidden; InitScroller shows its copies.
        TierItemPrefab.gameObject.SetActive(false);
        btScrollLeft.onClick.AddListener(() => ScrollBy(-1));
        btScrollRight.onClick.AddListener(() => ScrollBy(1));
    }

    /// <summary>
    /// One card per tier of the mode, in id order. With forcedIdx -1 the scroller starts on the
    /// highest tier the player's level unlocks.
    /// </summary>
    public void InitScroller(Dictionary<int, TierConfig> tiersConfigByID, int gameplayType, int forcedIdx, bool keepPosition)
    {
        Reset();
        List<int> ids = new List<int>(tiersConfigByID.Keys);
        ids.Sort();
        int startIdx = 0;
        foreach (int id in ids)
        {
            TierConfig tier = tiersConfigByID[id];
            if ((int)tier.GameplayType != gameplayType)
            {
                continue;
            }
            if (tier.LevelLock <= PlayerData.Instance.ActivityDetails.Level)
            {
                startIdx = tierEntries.Count;
            }
            UITierItem item = Instantiate(TierItemPrefab, scrollerController.scrollerContent.transform);
            item.gameObject.SetActive(true);
            item.name = "tier_" + tier.ID;
            items.Add(item);
            tierEntries.Add(tier);
            item.Setup(tier, scrollerController.gameObject);
        }
        scrollerController.Init(tierEntries.Count);
        scrollerController.SetupMinMaxDragIdx(0f, tierEntries.Count - 1);
        scrollerController.SetScrollActualItemIdx(forcedIdx >= 0 ? forcedIdx : startIdx);
    }

    public void Reset()
    {
        foreach (UITierItem item in items)
        {
            item.transform.SetParent(null);
            Destroy(item.gameObject);
        }
        items.Clear();
        tierEntries.Clear();
    }

    private void ScrollBy(int step)
    {
        scrollerController.SetScrollActualItemIdx(scrollerController.GetActualItemIdx() + step);
    }
}
