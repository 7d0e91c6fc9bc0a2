/*
 * Holds one shop visit for the shop_visit event: origin, entry section, purchase event ids without
 * duplicates, a pending-chest flag and the visit length. OnShopEnter resets it and stamps the
 * native realtime clock; OnShopExit turns the stamp into Duration; Clear prepares the next visit.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GolfAnalyticsUtils.EventsData
{
    public class ShopVisitData
    {
        public ShopVisitData()
        {
            // The lists are created once and emptied by Clear rather than replaced.
            InAppPurchaseEventIds = new List<ulong>();
            VirtualPurchaseEventIds = new List<ulong>();
        }

        public string Origin { get; private set; }
        public string SectionEntry { get; private set; }
        public float Duration { get; private set; }
        public List<ulong> InAppPurchaseEventIds { get; private set; }
        public List<ulong> VirtualPurchaseEventIds { get; private set; }
        public bool IsWaitingForChestPurchaseResponse { get; private set; }

        // PRIVATE

        private float entryTimeStamp;

        // PUBLIC METHODS

        public void Clear()
        {
            Origin = string.Empty;
            SectionEntry = string.Empty;
            Duration = 0.0f;
            entryTimeStamp = 0.0f;
            InAppPurchaseEventIds.Clear();
            VirtualPurchaseEventIds.Clear();
            IsWaitingForChestPurchaseResponse = false;
        }

        public void OnShopEnter(string origin, string sectionEntry)
        {
            Clear();
            entryTimeStamp = PluginsUtils.GetNativeRealtimeSinceStartup();
            // Null arguments are stored as empty strings.
            Origin = origin ?? string.Empty;
            SectionEntry = sectionEntry ?? string.Empty;
        }

        public void OnInAppPurchaseEventId(ulong eventId)
        {
            // The Contains check keeps each id once: id 42 reported twice is stored once.
            if (!InAppPurchaseEventIds.Contains(eventId))
            {
                InAppPurchaseEventIds.Add(eventId);
            }
        }

        public void OnVirtualPurchaseEventId(ulong eventId)
        {
            if (!VirtualPurchaseEventIds.Contains(eventId))
            {
                VirtualPurchaseEventIds.Add(eventId);
            }
        }

        public void OnShopExit()
        {
            // Entering at 100.0 and exiting at 112.5 gives 12.5; without OnShopEnter since Clear,
            // the stamp is 0 and Duration equals time since startup.
            Duration = PluginsUtils.GetNativeRealtimeSinceStartup() - entryTimeStamp;
        }

        public void OnWaitingForChestPurchase()
        {
            IsWaitingForChestPurchaseResponse = true;
        }
    }
}
