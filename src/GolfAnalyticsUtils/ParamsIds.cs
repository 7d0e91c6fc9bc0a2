/*
 * Collects the parameter key strings for analytics events as constants, so callers share one name
 * instead of repeating literals. Several names differ from their values, so the value, not the
 * name, is what appears in the sent data. Because these are const fields, C# copies their values
 * into each calling assembly at compile time, so a changed value only reaches callers that are
 * rebuilt.
 */
using System;

namespace GolfAnalyticsUtils
{
  public class ParamsIds
  {
    public const string Action = "action";
    public const string ActionFriendsNotification = "action_friends_notification";
    public const string BallUsed = "ball_used";
    public const string Category = "category";
    public const string ChestItems = "chest_items";
    public const string ChestType = "chest_type";
    public const string ClickResult = "click_result";
    public const string ClubUsed = "club_used";
    /// <summary>
    /// The name says list, but the key sent is "clubs_used".
    /// </summary>
    public const string ClubsList = "clubs_used";
    public const string Context = "context";
    public const string CurrentExperience = "current_experience";
    public const string CurrentLevel = "current_level";
    public const string Duration = "duration";
    public const string EffectUsed = "effect_used";
    public const string ExtraData = "extra_data";
    /// <summary>
    /// The key carries no Facebook prefix, even though the name has one.
    /// </summary>
    public const string FB_FriendsCount = "friends_count";
    public const string FreeCoinsStatus = "free_coins_status";
    public const string FreeCoinsAmount = "free_coins_amount";
    public const string FreeChestStatus = "free_chest_status";
    public const string GameMode = "game_mode";
    public const string GameTier = "game_tier";
    public const string HoleId = "hole_id";
    public const string IsChallenge = "is_challenge";
    public const string IsPostponed= "is_postponed";
    public const string Match_Id = "match_id";
    public const string NotificationType = "notification_type";
    public const string OfferId = "offer_id";
    public const string Placement = "placement";
    public const string Player_Level = "player_level";
    public const string PopupAction = "popup_action";
    public const string ProgressiveAdStatus = "progressive_ad_$_status";
    public const string ProgresiveReward = "progressive_reward";
    public const string Purchased = "purchased";
    public const string PurchaseEventIds_InApps = "in_app_purchase_event_ids";
    public const string PurchaseEventIds_VirtualPurchases = "virtual_purchase_event_ids";
    public const string ReceiverStatus = "receiver_status";
    public const string Result = "result";
    public const string RewardAmount = "reward_amount";
    public const string RewardType = "reward_type";
    /// <summary>
    /// The key names an average, unlike the name.
    /// </summary>
    public const string Rtt = "rtt_avg";
    public const string Scored = "scored";
    public const string SectionEntry = "section_entry";
    public const string Step = "step";
    public const string TerrainType = "terrain_type";
    public const string Timed = "timed";
    public const string TimeLeft = "time_left";
    public const string TotalShots = "total_shots";
    public const string TrailUsed = "trail_used";
    public const string TutorialStep = "tutorial_step";
    public const string Type = "type";
    public const string Udp = "udp";
    public const string UpgradeAction = "upgrade_action";
    public const string UpgradeId = "upgrade_id";
    public const string Upgrades = "upgrades";
    public const string UpgradeType = "upgrade_type";
    public const string WalletGold = "wallet_gold";
  }
}
