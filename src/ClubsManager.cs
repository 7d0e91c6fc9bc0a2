using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's clubs: built from the club table, levelled and carded from the owned products,
/// upgraded through the server and equipped one per terrain (customization slot 2).
/// </summary>
public class ClubsManager : Manager<ClubsManager>
{
    public const int CLUBS_SLOT = 2;

    public Action<Club> OnClubDataUpdate;
    public bool WaitingUpdateData;

    private readonly List<Club> clubs = new List<Club>();

    public void initialize()
    {
        clubs.Clear();
        foreach (ClubConfig config in ConfigurationManager.Instance.ClubConfig.ClubConfigs)
        {
            clubs.Add(new Club(config));
        }
        WaitingUpdateData = false;
        UpdateClubsFromProducts();
    }

    /// <summary>
    /// A club's level is the owned quantity of its id, its cards the owned quantity of its quantity id.
    /// </summary>
    public void UpdateClubsFromProducts()
    {
        UserProducts products = PlayerData.Instance.UserProducts;
        foreach (Club club in clubs)
        {
            club.PrevQuantity = club.Quantity;
            club.Level = products.GetQuantity(club.ID);
            club.Quantity = products.GetQuantity(club.Config.QuantityId);
            club.updateSkillValues();
        }
    }

    public List<Club> GetClubList()
    {
        return clubs;
    }

    public Club GetClub(int id)
    {
        return clubs.Find(c => c.ID == id);
    }

    public bool IsEquipped(int iD)
    {
        return EquippedClubs().Contains(iD);
    }

    public Club GetEquippedClubForTerrainType(TerrainType terrain)
    {
        foreach (int id in EquippedClubs())
        {
            Club club = GetClub(id);
            if (club != null && club.Terrain == terrain)
            {
                return club;
            }
        }
        return null;
    }

    /// <summary>
    /// A terrain opens at the lowest unlock level of its clubs.
    /// </summary>
    public bool IsClubTypeUnlocked(TerrainType terrain)
    {
        Club first = clubs.Find(c => c.Terrain == terrain && c.Config.LevelToUnlock <= PlayerData.Instance.ActivityDetails.Level);
        return first != null;
    }

    public int GetPossibleClubsUpgradeCount()
    {
        return clubs.FindAll(c => c.CanLevelUp() && c.Level < c.Config.MaxLevel).Count;
    }

    /// <summary>
    /// Only an owned club can be equipped; it replaces the club of the same terrain.
    /// </summary>
    public void EquipClub(int iD)
    {
        Club club = GetClub(iD);
        if (club == null || !club.IsOwned() || IsEquipped(iD))
        {
            return;
        }
        List<int> equipped = EquippedClubs();
        equipped.RemoveAll(id => GetClub(id) == null || GetClub(id).Terrain == club.Terrain);
        equipped.Add(iD);
        Manager<PlayerCustomizationDataManager>.Get().SendEquippedItems();
    }

    public void UnequipClub(int iD)
    {
        if (EquippedClubs().Remove(iD))
        {
            Manager<PlayerCustomizationDataManager>.Get().SendEquippedItems();
        }
    }

    /// <summary>
    /// The ball landed on a terrain: the equipped club of that terrain sets the shot stats.
    /// </summary>
    public void UtilizeClub(TerrainType type)
    {
        Club club = GetEquippedClubForTerrainType(type);
        ClubStatHandler stats = GameManager.Instance.ThePlayer.PlayerClubStatHandler;
        if (club == null || stats == null)
        {
            return;
        }
        stats.SetClubConfig(ClubStatType.Accuracy, club.GetAccuracyLevel());
        stats.SetClubConfig(ClubStatType.Power, club.GetPowerLevel());
        stats.SetClubConfig(ClubStatType.Guideline, club.GetGuidelineLevel());
    }

    /// <summary>
    /// The caller has checked the price; the server checks cards and wallet again.
    /// </summary>
    public void SendUpgradeItem(Club clubObj)
    {
        WaitingUpdateData = true;
        OnUpgradeProduct.Request(clubObj.ID, 1);
    }

    /// <summary>
    /// The server accepted: the wallet pays the price of the level left and the club goes up one.
    /// </summary>
    public void OnUpgradeBallResults(int id)
    {
        Club club = GetClub(id);
        if (club != null)
        {
            PlayerData.Instance.CurrenciesData.Add(club.CostType, -club.UpgradeCost);
            PlayerData.Instance.UserProducts.SetProduct(club.ID, club.Level + 1, false);
            UpdateClubsFromProducts();
        }
        WaitingUpdateData = false;
        UIManager.Instance.Get<UIHeader>().UpdateCurrency();
        if (OnClubDataUpdate != null && club != null)
        {
            OnClubDataUpdate(club);
        }
    }

    public void OnUpgradeProductError(int id)
    {
        WaitingUpdateData = false;
        UIManager.Instance.Show<UIFeedbackPopup>().Setup("feedback_error", "purchase_server_error", "menu_continue");
        Club club = GetClub(id);
        if (OnClubDataUpdate != null && club != null)
        {
            OnClubDataUpdate(club);
        }
    }

    private List<int> EquippedClubs()
    {
        return Manager<CustomizationDataHolder>.Get().GetDataList(CLUBS_SLOT);
    }
}
