/*
 * Collects club upgrade entries keyed by item id, each built as proposed or purchased through the
 * UpgradeData factory methods.
 */
using System.Collections.Generic;

namespace GolfAnalyticsUtils.EventsData
{
    public class UpgradableItemsData
    {
        public Dictionary<int, UpgradeData> DataByItemId = new Dictionary<int, UpgradeData>();
        public bool HasAny
        {
            get
            {
                return DataByItemId.Count > 0;
            }
        }

        public void Clear()
        {
            DataByItemId.Clear();
        }

        public void Add(UpgradeData upgrade)
        {
            // Null entries are ignored.
            if (null == upgrade)
            {
                return;
            }

            // The first entry for an id is kept: adding proposed then purchased for id 5 keeps the
            // proposed one.
            if (!DataByItemId.ContainsKey(upgrade.Id))
            {
                DataByItemId.Add(upgrade.Id, upgrade);
            }
        }
    }

    public class UpgradeData
    {
        /// <summary>
        /// Private constructor, so entries come only from CreateProposed or CreatePurchased.
        /// </summary>
        UpgradeData(int id, int level, int experience, bool wasPurchased)
        {
            Id = id;
            Level = level;
            Experience = experience;
            WasPurchased = wasPurchased;
        }

        public int Id { get; private set; }
        public int Level { get; private set; }
        /// <summary>
        /// Holds whatever the caller passes; GolfAnalytics passes the club quantity.
        /// </summary>
        public int Experience { get; private set; }
        public bool WasPurchased { get; private set; }

        public static UpgradeData CreateProposed(int id, int level, int experience)
        {
            return new UpgradeData(id, level, experience, false);
        }

        public static UpgradeData CreatePurchased(int id, int level, int experience)
        {
            return new UpgradeData(id, level, experience, true);
        }
    }
}
