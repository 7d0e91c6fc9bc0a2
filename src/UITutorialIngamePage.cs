/*
 * An in-game tutorial overlay with show and hide calls for a message line, a tap-to-continue
 * prompt and a hand animation. Show start hides the shared background and resets all three to
 * hidden, so callers must display them again after each show. The back action quits the game.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITutorialIngamePage : UIPage
{
    [SerializeField] Text tfMessage;
    [SerializeField] Text tfTapToContinue;
    [SerializeField] Animation textAnimation;
    [SerializeField] Animation handAnimation;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();
        UIManager.Instance.Hide<UISharedBackground>();

        if (tfTapToContinue.gameObject.activeSelf)
        {
            tfTapToContinue.gameObject.SetActive(false);
        }

        HideMessage();
        HideHandAnim();
    }

    public override void OnBackButton()
    {
        GolfBackButton.Instance.QuitGame();
    }

    protected override void InvokeHideEnd()
    {
        base.InvokeHideEnd();
    }

    public void DisplayMessage(string messageText)
    {
        textAnimation.gameObject.SetActive(true);

        tfMessage.text = messageText;
    }

    public void HideMessage()
    {
        textAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// The localized prompt text is set each time the prompt is shown.
    /// </summary>
    public void DisplayTapToContinue()
    {
        tfTapToContinue.gameObject.SetActive(true);
        tfTapToContinue.text = LocalizationManager.Instance.GetLocaleString("tutorial_tap_to_continue");
    }

    public void DisplayHandAnim()
    {
        handAnimation.gameObject.SetActive(true);
    }

    public void HideHandAnim()
    {
        handAnimation.gameObject.SetActive(false);
    }

    /// <summary>
    /// An empty override, so this page plays no show sound.
    /// </summary>
    public override void PlayShowSound()
    {

    }
}
