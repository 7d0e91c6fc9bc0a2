/*
 * Fills the popup from one TimedBox and turns each button release into a BoxesManager call or a
 * plain hide. Setup must run before any Signal_ handler, since the handlers pass on the timedBox
 * it stores, and the buttons it switches on decide which handler can fire.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Info on a timed bag in a slot: a locked bag can start its timer, a waiting one can be opened
/// at once for its price.
/// </summary>
public class UIUnlockBoxPopup : UIPopup
{
    [SerializeField] private Transform content;
    [SerializeField] private Text tfTitle;
    [SerializeField] private Text tfTime;
    [SerializeField] private Text tfPrice;
    [SerializeField] private GameObject btStartTimer;
    [SerializeField] private GameObject btOpenNow;

    private TimedBox timedBox;

    public void Setup(TimedBox localTimedBox, Vector3 position)
    {
        timedBox = localTimedBox;
        content.position = position;
        tfTitle.text = LocalizationManager.Instance.GetLocaleString("timed_bag_" + timedBox.timedBoxConfig.Category.ToString().ToLower());
        // A waiting box shows its current PriceToOpen and the open-now button. Any other state
        // shows the config's MaxPriceToOpen, and offers the start button only while BoxesManager
        // reports no box opening.
        bool waiting = timedBox.state == TimedBox.TimedBoxState.waiting;
        tfTime.text = UIUtils.SecondsToTimeString(timedBox.SecondsLeft(), "0");
        tfPrice.text = (waiting ? timedBox.PriceToOpen() : timedBox.timedBoxConfig.MaxPriceToOpen()).ToString();
        btStartTimer.SetActive(!waiting && !Manager<BoxesManager>.Get().IsThereTimedBoxOpening());
        btOpenNow.SetActive(waiting);
    }

    public void Signal_OnStartTimerRelease()
    {
        Manager<BoxesManager>.Get().StartTimer(timedBox);
        UIManager.Instance.Hide(this);
    }

    public void Signal_OnCloseRelease()
    {
        UIManager.Instance.Hide(this);
    }

    public void Signal_OnOpenNowRelease()
    {
        UIManager.Instance.Hide(this);
        Manager<BoxesManager>.Get().OpenTimedBoxForCash(timedBox);
    }
}
