using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The profile's top: name, level and avatar. The avatar may arrive after the header is filled;
/// once the header is hidden, a late avatar is ignored.
/// </summary>
public class UIUserDataHeader : MonoBehaviour
{
    public Text tfName;
    public Text tfLevel;
    public Image avatarImage;

    private string avatarUrl;

    public void ResetData()
    {
        tfName.text = string.Empty;
        tfLevel.text = string.Empty;
        avatarImage.sprite = PlayerData.Instance.DefaultAvatarSprite;
    }

    public void FillData(PlayerData.Activity activityDetails, CoreUserDetails coreDetails)
    {
        tfName.text = CoreUserDetails.BuildDisplayName(coreDetails.DisplayName);
        tfLevel.text = activityDetails.Level.ToString();
        Sprite avatar = UserAvatar.GetOrRequestUserAvatar(coreDetails.Id, OnAvatarReceived, null, out avatarUrl, UserAvatar.SizeTier.Default);
        if (avatar != null)
        {
            avatarImage.sprite = avatar;
        }
    }

    public void OnHide()
    {
        avatarUrl = null;
    }

    private void OnAvatarReceived(Sprite avatar, string url)
    {
        if (url == avatarUrl)
        {
            avatarImage.sprite = avatar;
        }
    }
}
