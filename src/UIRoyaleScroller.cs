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
                foreach (UICustomizationItem other in MyScrollerContent.GetComponentsInChildren<UICustomizationItem>())
                {
                    other.SetupStatus();
                }
            };
        }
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
