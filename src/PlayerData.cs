using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The local player's account: identity, level, wallet, owned products and tier progress, filled
/// from the session state and kept up to date by user info replies and local credits.
/// </summary>
public class PlayerData
{
    public static PlayerData Instance { get; set; } = new PlayerData();

    public class Activity
    {
        public string CountryCode = string.Empty;
        public int Level = 1;
        public int Xp;
    }

    public class Currencies
    {
        public ulong SoftCurrency;
        public ulong HardCurrency;

        public bool CanAfford(CostData.CurrencyTypes type, int price)
        {
            return (type == CostData.CurrencyTypes.HardCurrency ? HardCurrency : SoftCurrency) >= (ulong)Mathf.Max(price, 0);
        }

        /// <summary>
        /// A negative amount pays; the balance never goes below zero.
        /// </summary>
        public void Add(CostData.CurrencyTypes type, int amount)
        {
            if (type == CostData.CurrencyTypes.HardCurrency)
            {
                HardCurrency = (ulong)System.Math.Max(0L, (long)HardCurrency + amount);
            }
            else
            {
                SoftCurrency = (ulong)System.Math.Max(0L, (long)SoftCurrency + amount);
            }
        }

        public void AddSoftCurrency(int amount)
        {
            Add(CostData.CurrencyTypes.SoftCurrency, amount);
        }

        public void AddHardCurrency(int amount)
        {
            Add(CostData.CurrencyTypes.HardCurrency, amount);
        }
    }

    public class ReferralPrize
    {
        public List<string> RewardInfos = new List<string>();
        public int TotalReward;
    }

    public string Id = string.Empty;
    public ulong SessionId;
    public bool DataAreReady;
    public CoreUserDetails CoreDetails = new CoreUserDetails(string.Empty, string.Empty);
    public Activity ActivityDetails = new Activity();
    public Currencies CurrenciesData = new Currencies();
    public UserProducts UserProducts = new UserProducts();
    public ReferralPrize FacebookReferralPrize;
    public Sprite AvatarSprite;
    public Sprite DefaultAvatarSprite;

    /// <summary>
    /// Matches won per tier id, one counter per unlock difficulty of the tier.
    /// </summary>
    public Dictionary<int, List<int>> MatchesStatus = new Dictionary<int, List<int>>();

    public void Initialize(golf.session_state data)
    {
        Id = data.user_id;
        SessionId = data.session_id;
        CoreDetails = new CoreUserDetails(data.user_id, data.user_display_name);
        UserProducts = new UserProducts();
        if (data.user_data != null)
        {
            ApplyUserData(data.user_data, false);
        }
        Manager<ClubsManager>.Get().UpdateClubsFromProducts();
        DataAreReady = true;
    }

    public void OnUserInfoResponse(golf.user_data user_data)
    {
        ApplyUserData(user_data, true);
        Manager<ClubsManager>.Get().UpdateClubsFromProducts();
    }

    /// <summary>
    /// Products are stored by id with their quantity; a club's quantity is its level and its cards
    /// are the quantity of its quantity id.
    /// </summary>
    private void ApplyUserData(golf.user_data user_data, bool markNew)
    {
        if (!string.IsNullOrEmpty(user_data.display_name))
        {
            CoreDetails.DisplayName = user_data.display_name;
        }
        ActivityDetails.Level = user_data.level;
        ActivityDetails.Xp = user_data.xp;
        ActivityDetails.CountryCode = user_data.country_code ?? string.Empty;
        // The wallet comes with the session; later rewards and entry fees are applied by the pages
        // that show them (UIRewardPage, UILevelUpPopup, UIMatchmaking), so a user info reply leaves
        // it alone.
        if (!markNew)
        {
            CurrenciesData.SoftCurrency = user_data.soft_currency;
            CurrenciesData.HardCurrency = user_data.hard_currency;
        }
        foreach (golf.user_product product in user_data.products)
        {
            UserProducts.SetProduct(product.product_id, product.quantity, markNew);
        }
    }

    /// <summary>
    /// Applies the server's product updates (purchases, opened boxes): each one gives the final
    /// amount of a currency or product.
    /// </summary>
    public void ApplyUpdates(List<golf.user_info_update> updates)
    {
        foreach (golf.user_info_update update in updates)
        {
            switch (update.type)
            {
                case golf.user_info_update.type_enum.soft_currency:
                    CurrenciesData.SoftCurrency = (ulong)Mathf.Max(update.final_amount, 0);
                    break;
                case golf.user_info_update.type_enum.hard_currency:
                    CurrenciesData.HardCurrency = (ulong)Mathf.Max(update.final_amount, 0);
                    break;
                case golf.user_info_update.type_enum.product:
                    UserProducts.SetProduct(update.product_id, update.final_amount);
                    break;
            }
        }
        Manager<ClubsManager>.Get().UpdateClubsFromProducts();
    }

    /// <summary>
    /// Counts the win on the first difficulty of the tier not yet completed.
    /// </summary>
    public void AddMatchWonForTier(TierConfig tierCfg)
    {
        List<int> status;
        if (!MatchesStatus.TryGetValue(tierCfg.ID, out status))
        {
            status = new List<int>(new int[tierCfg.UnlockDifficulties.Length]);
            MatchesStatus.Add(tierCfg.ID, status);
        }
        for (int i = 0; i < status.Count; i++)
        {
            if (status[i] < tierCfg.UnlockDifficulties[i] || i == status.Count - 1)
            {
                status[i]++;
                break;
            }
        }
    }

    public string BuildUserRank(object level)
    {
        return LocalizationManager.Instance.GetLocaleString("level_label") + " " + level;
    }
}
