/*
 * Shows a localized notice popup and pauses the shop particles while it is up. The particles stop
 * at show start and resume only once the hide has finished. The continue button hides the popup
 * unless an animation is still running.
 */
using UnityEngine.UI;

public class UIComingSoonPopup : UIPopup
{
    public Text TfTitle;
    public Text TfDescription;
    public Text TfContinueLabel;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        Manager<UIParticlesManager>.Instance.StopAllParticles(ParticleType.Shop, true);
        TfTitle.text = LocalizationManager.Instance.GetLocaleString("coming_soon_title");
        TfDescription.text = LocalizationManager.Instance.GetLocaleString("coming_soon_description");
        TfContinueLabel.text = LocalizationManager.Instance.GetLocaleString("menu_continue");
    }

    protected override void InvokeHideEnd()
    {
        // Particles restart before the base hide end runs, so they come back as the popup finishes
        // leaving.
        Manager<UIParticlesManager>.Instance.PlayAllParticles(ParticleType.Shop);
        base.InvokeHideEnd();
    }

    public void OnBtContinueRelease()
    {
        if (IsAnimating)
            return;

        UIManager.Instance.Hide<UIComingSoonPopup>();
    }
}
