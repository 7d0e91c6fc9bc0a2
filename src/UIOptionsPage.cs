using UnityEngine.UI;

/// <summary>
/// Settings: sharing and receiving friends' online status (saved on the server), camera control by
/// slide or circle, shot power; opens the language panel and the credits.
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

    public void Signal_OnCreditsRelease()
    {
        UIManager.Instance.Show<UICredits>();
    }
}
