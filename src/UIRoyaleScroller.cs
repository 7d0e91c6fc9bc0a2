using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A vertical scroller made of named areas, one per ScrollableAreaConfiguration, laid out in
/// sibling order under MyScrollerContent.
/// </summary>
public class UIRoyaleScroller : MonoBehaviour
{
    public RectTransform MyScrollerContent;
    // The row of one ball item in the skins, trail and hole-effect areas.
    [SerializeField] private UICustomizationItem itemPrefab;
    // The row of one club in the clubs tab's terrain areas.
    [SerializeField] private UIClubItem clubPrefab;

    private readonly List<GameObject> areas = new List<GameObject>();

    public void Configure(List<ScrollableAreaConfiguration> configurations)
    {
        foreach (GameObject area in areas)
        {
            Destroy(area);
        }
        areas.Clear();
        foreach (ScrollableAreaConfiguration configuration in configurations)
        {
            GameObject area = Instantiate(configuration.Prefab, MyScrollerContent);
            area.SetActive(true);
            areas.Add(area);
            if (configuration.Data is CharacterCustomizationModelSO.EquipmentUIGroups)
            {
                AddItems(area.transform, (CharacterCustomizationModelSO.EquipmentUIGroups)configuration.Data);
            }
            else if (configuration.Data is TerrainType)
            {
                AddClubs(area.transform, (TerrainType)configuration.Data);
            }
        }
        RefreshData(configurations);
    }

    /// <summary>
    /// One row per item of the group; a tap puts an owned item on (a locked one stays off) and the
    /// equipped marks move.
    /// </summary>
    private void AddItems(Transform area, CharacterCustomizationModelSO.EquipmentUIGroups group)
    {
        foreach (CustomizationItemData data in Manager<CharacterCustomizationManager>.Get().GetFilteredItems(CharacterFilterFlag.Ball, group))
        {
            UICustomizationItem row = Instantiate(itemPrefab, area);
            row.gameObject.SetActive(true);
            row.gameObject.name = data.Tag;
            row.Setup(data);
            row.OnClick = item =>
            {
                Manager<PlayerCustomizationDataManager>.Get().EquipItem(item.ItemData);
                Refresh();
            };
        }
    }

    /// <summary>
    /// One row per club of the terrain; a tap puts an unlocked, owned club on in place of the
    /// terrain's club.
    /// </summary>
    private void AddClubs(Transform area, TerrainType terrain)
    {
        foreach (Club club in Manager<ClubsManager>.Get().GetClubList().FindAll(c => c.Terrain == terrain))
        {
            UIClubItem row = Instantiate(clubPrefab, area);
            row.gameObject.SetActive(true);
            row.gameObject.name = club.Config.Tag;
            row.Setup(club);
            row.OnClick = item =>
            {
                if (Manager<ClubsManager>.Get().IsClubTypeUnlocked(terrain))
                {
                    Manager<ClubsManager>.Get().EquipClub(item.ClubObj.ID);
                }
                Refresh();
            };
            // An upgrade here plays on the bag's row too, and one there on this row.
            row.OnUpgradeClick = item => UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedClubUpgrade(item);
            UIManager.Instance.Get<UICustomizationTabsPage>().OnEquippedClubUpgrade += equipped => { if (equipped.ClubObj.ID == row.ClubObj.ID) row.Signal_UpgradeClubRemote(); };
        }
    }

    // Shown again: the rows show what the player now owns and wears.
    private void OnEnable()
    {
        areas.ForEach(area => Array.ForEach(area.GetComponentsInChildren<UICustomizationItem>(), row => row.Setup(row.ItemData)));
        areas.ForEach(area => Array.ForEach(area.GetComponentsInChildren<UIClubItem>(), row => row.SetupStatus()));
    }

    // The equipped marks move and the page's bag row follows.
    private void Refresh()
    {
        OnEnable();
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedClubUpdate();
        UIManager.Instance.Get<UICustomizationTabsPage>().RequestEquippedItemsUpdate();
    }

    /// <summary>
    /// Areas keep their objects and take the new names, in configuration order.
    /// </summary>
    public void RefreshData(List<ScrollableAreaConfiguration> configurations)
    {
        for (int i = 0; i < areas.Count && i < configurations.Count; i++)
        {
            areas[i].name = configurations[i].Name;
        }
    }

    public void SetAsFirstSibling(string areaName)
    {
        GameObject area = areas.Find(a => a.name == areaName);
        if (area != null)
        {
            area.transform.SetAsFirstSibling();
        }
    }

    public void SetAsFirstSibling(int index)
    {
        if (index >= 0 && index < areas.Count)
        {
            areas[index].transform.SetAsFirstSibling();
        }
    }

    /// <summary>
    /// Scrolls so the named area is the one on top.
    /// </summary>
    public void ForceOnScrollOnArea(string areaName)
    {
        SetAsFirstSibling(areaName);
        MyScrollerContent.anchoredPosition = Vector2.zero;
    }
}
