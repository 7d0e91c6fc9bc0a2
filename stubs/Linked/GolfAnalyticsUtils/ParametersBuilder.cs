// Stand-in for the Goliath analytics SDK's parameters builder: turns the game's event data into an event's parameters.
using System.Collections.Generic;
using GolfAnalyticsUtils.EventsData;

namespace GolfAnalyticsUtils
{
    public static class ParametersBuilder
    {
        public static Dictionary<string, object> Chest(ChestOpeningData chestOpening)
        {
            List<string> items = new List<string>();
            foreach (ChestOpeningData.ChestOpeningItem item in chestOpening.Items)
            {
                items.Add(Name(item.Type) + ":" + item.ItemId + "x" + item.Quantity);
            }
            return new Dictionary<string, object>
            {
                { ParamsIds.Context, chestOpening.OriginPage },
                { ParamsIds.ChestType, Name(chestOpening.Category) },
                { ParamsIds.ChestItems, string.Join(",", items) }
            };
        }

        public static Dictionary<string, object> Customization(CustomizationData customization)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.Context, customization.Placement },
                { ParamsIds.Category, Name(customization.CurrentTab) },
                { ParamsIds.Duration, customization.Duration }
            };
        }

        public static Dictionary<string, object> FacebookDetails(int numFriends)
        {
            return new Dictionary<string, object> { { ParamsIds.FB_FriendsCount, numFriends } };
        }

        public static Dictionary<string, object> FacebookInviteAccepted(int numInvitedFriends, int gpReward)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.FB_FriendsCount, numInvitedFriends },
                { ParamsIds.RewardAmount, gpReward }
            };
        }

        public static Dictionary<string, object> FacebookInviteSent(int numInvitedFriends, string currentPage)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.FB_FriendsCount, numInvitedFriends },
                { ParamsIds.Context, currentPage }
            };
        }

        public static Dictionary<string, object> FacebookLogin(string originPage)
        {
            return new Dictionary<string, object> { { ParamsIds.Context, originPage } };
        }

        // Each progressive slot's state goes under its own key, "progressive_ad_1_status" onwards.
        public static Dictionary<string, object> FreeItems(FreeItemsData freeItems)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { ParamsIds.Context, freeItems.OriginPage },
                { ParamsIds.FreeCoinsStatus, freeItems.RewardWasReady ? "ready" : "not_ready" },
                { ParamsIds.FreeCoinsAmount, freeItems.CoinsCollected },
                { ParamsIds.FreeChestStatus, freeItems.ChestCollected ? "collected" : "not_collected" },
                { ParamsIds.ProgresiveReward, freeItems.ProgressiveVideosWatched }
            };
            for (int i = 0; i < freeItems.ProgressivesStates.Count; i++)
            {
                parameters[ParamsIds.ProgressiveAdStatus.Replace("$", (i + 1).ToString())] = Name(freeItems.ProgressivesStates[i]);
            }
            return parameters;
        }

        public static Dictionary<string, object> FriendsStatusNotification(FriendStatusNotificationInteraction interaction, bool isComingFromRemoteNotification)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.ActionFriendsNotification, Name(interaction) },
                { ParamsIds.NotificationType, isComingFromRemoteNotification ? "remote" : "in_game" }
            };
        }

        public static Dictionary<string, object> Match(MatchData match, bool isConnectedWithUdp)
        {
            int totalShots = 0;
            foreach (int shots in match.ShotsPerHole)
            {
                totalShots += shots;
            }
            return new Dictionary<string, object>
            {
                { ParamsIds.Match_Id, match.MatchId },
                { ParamsIds.HoleId, string.Join(",", match.Holes) },
                { ParamsIds.TotalShots, totalShots },
                { ParamsIds.Scored, match.HolesReached },
                { ParamsIds.Udp, isConnectedWithUdp }
            };
        }

        public static Dictionary<string, object> MatchMaking(MatchMakingData matchmaking)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.Context, matchmaking.Origin },
                { ParamsIds.Match_Id, matchmaking.MatchId },
                { ParamsIds.Result, Name(matchmaking.CurrentResult) },
                { ParamsIds.Duration, matchmaking.Duration }
            };
        }

        public static Dictionary<string, object> Offer(string promoSystemId, string promoId, string currentPage, bool dismissed, bool purchased)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.Type, promoSystemId },
                { ParamsIds.OfferId, promoId },
                { ParamsIds.Context, currentPage },
                { ParamsIds.PopupAction, dismissed ? "dismissed" : "purchase" },
                { ParamsIds.Purchased, purchased }
            };
        }

        // The consent answer is sent only with the actions that carry one.
        public static Dictionary<string, object> PrivacyPolicyConsent(PrivacyPolicyData privacyPolicy)
        {
            Dictionary<string, object> parameters = new Dictionary<string, object>
            {
                { ParamsIds.Action, Name(privacyPolicy.Action) },
                { ParamsIds.Context, privacyPolicy.IsRevokingConsent ? "options" : "popup" }
            };
            if (privacyPolicy.Action == PrivacyPolicyData.Actions.PrivacyPolicyAdPermission
                || privacyPolicy.Action == PrivacyPolicyData.Actions.AdConsentPopupChoice
                || privacyPolicy.Action == PrivacyPolicyData.Actions.OptionsTargetedAdsAllowed)
            {
                parameters[ParamsIds.Result] = privacyPolicy.AdConsentIsGiven ? "allowed" : "denied";
            }
            return parameters;
        }

        public static Dictionary<string, object> RoomInvite_Receiver(RoomInviteNotificationInteraction interaction, bool isPostponed)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.ReceiverStatus, Name(interaction) },
                { ParamsIds.IsPostponed, isPostponed }
            };
        }

        public static Dictionary<string, object> RoomInvite_Sender(string location)
        {
            return new Dictionary<string, object> { { ParamsIds.Context, location } };
        }

        public static Dictionary<string, object> ShopVisit(ShopVisitData shopVisit)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.Context, shopVisit.Origin },
                { ParamsIds.SectionEntry, shopVisit.SectionEntry },
                { ParamsIds.Duration, shopVisit.Duration },
                { ParamsIds.PurchaseEventIds_InApps, string.Join(",", shopVisit.InAppPurchaseEventIds) },
                { ParamsIds.PurchaseEventIds_VirtualPurchases, string.Join(",", shopVisit.VirtualPurchaseEventIds) }
            };
        }

        public static Dictionary<string, object> Tutorial(TutorialData tutorialData)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.TutorialStep, tutorialData.StateType != null ? tutorialData.StateType.Name : string.Empty },
                { ParamsIds.Result, Name(tutorialData.CurrentResult) },
                { ParamsIds.Purchased, tutorialData.UserPaid }
            };
        }

        public static Dictionary<string, object> VideoAds(string adPlacement, string action, string result)
        {
            return new Dictionary<string, object>
            {
                { ParamsIds.Placement, adPlacement },
                { ParamsIds.Action, action },
                { ParamsIds.Result, result }
            };
        }

        private static string Name(object value)
        {
            return value.ToString().ToLowerInvariant();
        }
    }
}
