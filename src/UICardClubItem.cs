using UnityEngine;

/// <summary>
/// A club card from an opened box; its club panel can equip the club.
/// </summary>
public class UICardClubItem : MonoBehaviour
{
    public UIClubItem ClubItem;
    public BoxItem BoxItemRef;

    public void Setup(BoxItem item, Club club)
    {
        BoxItemRef = item;
        ClubItem.Setup(club, true);
        ClubItem.SetupForCard(this);
        // The count runs up from before the box to what the player now holds.
        ClubItem.AnimateExpFromPrevToCurrent();
    }

    /// <summary>
    /// Equipping moves the equipped mark, so every card of the page refreshes.
    /// </summary>
    public void OnEquipRelease()
    {
        UIManager.Instance.Get<UIOpenBoxPage>().RefreshCards();
    }
}
