/*
 * Keeps the last chest opening for analytics. OnOpened fills all three fields and copies each
 * item's id, type and quantity into its own record, and Clear empties them.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    /// <summary>
    /// Analytics record of an opened chest: where it was opened, its category and its items.
    /// </summary>
    public class ChestOpeningData
    {
        public class ChestOpeningItem
        {
            public int ItemId;
            public BoxItem.BoxItemType Type;
            public int Quantity;
        }

        public string OriginPage;
        public BoxCategory Category;
        public List<ChestOpeningItem> Items = new List<ChestOpeningItem>();

        public void OnOpened(string originPage, BoxCategory chestCategory, List<BoxItem> chestItems)
        {
            OriginPage = originPage;
            Category = chestCategory;
            // ConvertAll builds a new list, so later changes to chestItems leave this record as it
            // was.
            Items = chestItems.ConvertAll(item => new ChestOpeningItem { ItemId = item.ItemId, Type = item.Type, Quantity = item.Quantity });
        }

        public void Clear()
        {
            // Category is left as it was until the next OnOpened.
            OriginPage = string.Empty;
            Items.Clear();
        }
    }
}
