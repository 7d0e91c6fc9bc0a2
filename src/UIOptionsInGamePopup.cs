/*
 * Shows and changes the camera input settings that InputsManager holds during a match. Each button
 * writes the new value to the manager, and Refresh then redraws the three marks from the manager's
 * current state.
 */
using UnityEngine;

/// <summary>
/// In-match options: how the camera turns (slide or circle gesture) and whether the slide is
/// inverted. Both are kept by InputsManager.
/// </summary>
public class UIOptionsInGamePopup : UIPopup
{
    [SerializeField] private GameObject slideSelected = null;
    [SerializeField] private GameObject circleSelected = null;
    [SerializeField] private GameObject invertedSelected = null;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        Refresh();
    }

    public void Signal_OnBtSlideRelease()
    {
        // True selects sliding and false selects circling, which Refresh reads back through
        // CurrentInputType.
        Manager<InputsManager>.Instance.SetInputTipe(true);
        Refresh();
    }

    public void Signal_OnBtCircleRelease()
    {
        Manager<InputsManager>.Instance.SetInputTipe(false);
        Refresh();
    }

    public void Signal_OnBtInvertRelease()
    {
        Manager<InputsManager>.Instance.IsInputInverted = !Manager<InputsManager>.Instance.IsInputInverted;
        Refresh();
    }

    public void Signal_OnBtCloseRelease()
    {
        // Taps during the show or hide animation are ignored, and Back goes through the same
        // check.
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIOptionsInGamePopup>();
    }

    public override void OnBackButton()
    {
        Signal_OnBtCloseRelease();
    }

    private void Refresh()
    {
        bool slide = Manager<InputsManager>.Instance.CurrentInputType == InputsManager.CameraInputType.Sliding;
        slideSelected.SetActive(slide);
        circleSelected.SetActive(!slide);
        invertedSelected.SetActive(Manager<InputsManager>.Instance.IsInputInverted);
    }
}
