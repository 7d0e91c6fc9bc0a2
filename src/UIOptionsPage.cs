using UnityEngine.UI;

/// <summary>
/// Settings: sharing and receiving friends' online status (saved on the server), camera control by
/// slide or circle, shot power; opens the language panel, the targeted ads question and the credits.
/// </summary>
public class UIOptionsPage : UIPage
{
    public Toggle ShareStatusToggle;
    public Toggle FriendsStatusToggle;
    public Toggle CameraSlideToggle;
    public Slider ShotPowerSlider;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        FriendsNotificationsSettings settings = FriendsManager.Instance.NotificationSettings;
        ShareStatusToggle.isOn = settings.ShouldSendMyStatus;
        FriendsStatusToggle.isOn = settings.ShouldReceiveFriendsStatus;
        CameraSlideToggle.isOn = Manager<InputsManager>.Instance.DefaultInputType;
        ShotPowerSlider.value = Manager<InputsManager>.Instance.DefaultShotPower;
    }

    public void Signal_OnShareStatusChanged(bool share)
    {
        FriendsManager.Instance.NotificationSettings.ShouldSendMyStatus = share;
        ShareStatusToggle.isOn = share;
        OnUpdateSettings.Send();
    }

    public void Signal_OnFriendsStatusChanged(bool receive)
    {
        FriendsManager.Instance.NotificationSettings.ShouldReceiveFriendsStatus = receive;
        FriendsStatusToggle.isOn = receive;
        OnUpdateSettings.Send();
    }

    /// <summary>
    /// True rotates the camera by sliding, false by circling.
    /// </summary>
    public void Signal_OnCameraSlideChanged(bool slide)
    {
        Manager<InputsManager>.Instance.SetInputTipe(slide);
        // Choosing a type turns input on; in the menu it stays off.
        if (GameManager.Instance.IsOffgame)
        {
            Manager<InputsManager>.Instance.SetInputEnabled(false);
        }
        CameraSlideToggle.isOn = slide;
    }

    public void Signal_OnShotPowerChanged(float power)
    {
        Manager<InputsManager>.Instance.SetShotPower(power);
        ShotPowerSlider.value = Manager<InputsManager>.Instance.DefaultShotPower;
    }

    public void Signal_OnLanguageRelease()
    {
        UIManager.Instance.Show<UILanguagePanel>();
    }

    /// <summary>
    /// The targeted ads question, where consent is given or revoked.
    /// </summary>
    public void Signal_OnTargetedAdsRelease()
    {
        GolfGDPR.Instance.ShowTargetedAdsPopup(true);
    }

    public void Signal_OnCreditsRelease()
    {
        UIManager.Instance.Show<UICredits>();
    }
}
