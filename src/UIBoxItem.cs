/*
 * Draws one timed box slot in each of its states (collected, waiting, ready) and turns a tap into
 * the matching action. Setup stores the box and fills its static texts and icon, and it must run
 * first. SetupStatus then caches the box state and switches feedback objects, colours, texts,
 * sound and animation for that state. UpdateTextOnOpening refreshes the countdown and price from
 * BoxesManager, and OnBoxRelease uses the cached state to choose between the unlock popup and
 * opening the box.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBoxItem : MonoBehaviour
{
    [Header("Colors")]
    [SerializeField] private Color BgColorLock = Color.white;
    [SerializeField] private Color BgColorOpening = Color.white;
    [SerializeField] private Color BgColorReady = Color.white;
    [SerializeField] private Color TfColorLocked = Color.white;
    [SerializeField] private Color TfColorReady;
    [SerializeField] private Color TfColorStrokeReady;
    [SerializeField] private Color TfColorStrokeTimer;

    [SerializeField] private ParticleSystem readyParticles;
    [SerializeField] private Text tfFooter;
    [SerializeField] private Text tfLocked;
    [SerializeField] private Text tfTimer;
    [SerializeField] private Text tfTapToUnlock;
    [SerializeField] private Image icoImage;
    [SerializeField] private Text tfOpenNowText;
    [SerializeField] private Image bg;
    [SerializeField] private Text tfPayToOpenButtonCostValue;

    [SerializeField] private UIAnimateFloating unlockBalloonAnimation;
    [SerializeField] private GameObject readyFeedback;
    [SerializeField] private Animation readyAnim;
    [SerializeField] private GameObject unlockedFeedback;
    [SerializeField] private GameObject payToOpenFeedback;
    [SerializeField] private GameObject LockedState;
    [SerializeField] private GameObject TapToUnlockBalloon;

    /// <summary>
    /// Set only by Setup, and every other method reads it, so SetupStatus and the tap handlers need
    /// Setup to have run with a box that is not null.
    /// </summary>
    private TimedBox localTimedBox;
    private bool feedbackShown;
    /// <summary>
    /// Taken from the box at each SetupStatus. OnBoxRelease acts on this cached value, not on the
    /// box's live state.
    /// </summary>
    private TimedBox.TimedBoxState currentState;

    public void Setup(TimedBox timedBox, bool updatingForLanguage = false)
    {
        // A null box leaves the previous box and display unchanged.
        if (timedBox == null)
        {
            return;
        }
        localTimedBox = timedBox;
        LockedState.SetActive(localTimedBox.state == TimedBox.TimedBoxState.collected);
        string content = localTimedBox.state == TimedBox.TimedBoxState.collected ? "menu_locked" : "timed_bag_open";
        tfFooter.text = LocalizationManager.Instance.GetLocaleString(content).ToUpper();
        // Starts at the config's maximum price. UpdateTextOnOpening replaces it with the manager's
        // current price while a box is opening.
        tfPayToOpenButtonCostValue.text = localTimedBox.timedBoxConfig.MaxPriceToOpen().ToString();
        tfOpenNowText.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();

        // The icon is looked up in the box database by the category's name.
        icoImage.sprite = DatabaseHandler.GetDatabaseOfType<BoxDatabase>().Get<BoxData>(timedBox.timedBoxConfig.Category.ToString()).icon;

        SetupStatus(updatingForLanguage);
    }

    public void SetupStatus(bool updating = false, bool canShowFeedback = true)
    {
        unlockedFeedback.SetActive(false);

        currentState = localTimedBox.state;
        // feedbackShown becomes true once any opening timer is running and goes back to false only
        // in the collected branch. The unlock feedback can only appear for the box the manager
        // reports as opening.
        if (!feedbackShown
            && currentState != TimedBox.TimedBoxState.collected
            && canShowFeedback)
        {
            if (Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer() > 0.0f)
            {
                feedbackShown = true;
            }
            if (Manager<BoxesManager>.Get().getCurrentOpeningTimedBox() == localTimedBox)
            {
                unlockedFeedback.SetActive(true);
            }
        }
        readyFeedback.SetActive(currentState == TimedBox.TimedBoxState.ready);
        payToOpenFeedback.SetActive(currentState == TimedBox.TimedBoxState.waiting);

        if (currentState == TimedBox.TimedBoxState.ready)
        {
            if (!readyAnim.isPlaying)
            {
                readyAnim.Play();
            }
        }
        else
        {
            if (readyAnim.isPlaying)
            {
                readyAnim.Stop();
            }
        }

        // The next line sets the footer active, so it is active here in every state. The waiting
        // branch, and the collected branch while another box is opening, hide it again below.
        tfFooter.gameObject.SetActive(currentState != TimedBox.TimedBoxState.waiting);
        tfFooter.gameObject.SetActive(true);

        // The locked label and the tap-to-unlock balloon are reset before the branches, so only
        // the collected branch shows them.
        tfLocked.gameObject.SetActive(false);
        unlockBalloonAnimation.StopAnimation();
        TapToUnlockBalloon.SetActive(false);

        if (readyFeedback.activeSelf)
        {
            // The collect sound plays only for a ready box while the open-box page is hidden and
            // this is not an update refresh, such as the language refresh Setup passes through.
            if (UIManager.Instance.Get<UIOpenBoxPage>().gameObject.activeSelf == false && updating == false)
            {
                GameAudioManager.Instance.PlaySound("collect_gems");
            }
        }

        if (currentState == TimedBox.TimedBoxState.collected)
        {
            bg.color = BgColorLock;
            tfLocked.gameObject.SetActive(true);
            // The label first shows the config's full time. If another box is already opening, it
            // is replaced below by the box's own hours.
            tfLocked.text = UIUtils.SecondsToTimeStringOnlyHours(localTimedBox.timedBoxConfig.TimeMax).ToUpper();

            TapToUnlockBalloon.SetActive(true);
            unlockBalloonAnimation.StartAnimation();
            tfTapToUnlock.text = LocalizationManager.Instance.GetLocaleString("timed_bag_taptounlock");
            
            if (Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
            {
                tfFooter.gameObject.SetActive(false);
                tfLocked.gameObject.SetActive(true);
                string message = LocalizationManager.Instance.GetLocaleString("time_hours").ToUpper();
                // The hour count replaces "$" in the localized text. For example, a timeMax of
                // 10800 gives 3.
                tfLocked.text = message.Replace("$", (localTimedBox.timeMax / 3600).ToString());
            }
            else
            {                
                tfFooter.color = Color.white;
                // The key uses the lower-case category name after timed_bag_.
                tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_" + localTimedBox.timedBoxConfig.Category.ToString().ToLower());
            }
            // Cleared so that the next box to open can show the unlock feedback again.
            feedbackShown = false;
        }
        else if (currentState == TimedBox.TimedBoxState.ready)
        {
            bg.color = BgColorReady;
            tfFooter.text = LocalizationManager.Instance.GetLocaleString("timed_bag_open").ToUpper();
        }
        else if (currentState == TimedBox.TimedBoxState.waiting)
        {
            UpdateTextOnOpening();
            bg.color = BgColorOpening;
            tfFooter.gameObject.SetActive(false);
        }
    }

    public void UpdateTextOnOpening()
    {
        float countDown = Manager<BoxesManager>.Get().CurrentOpeningTimedBoxTimer();
        // A negative countdown, or no box opening, shows dashes and leaves the price as it was.
        // Otherwise both the timer and the current price are refreshed.
        if(countDown < 0.0f || !Manager<BoxesManager>.Get().IsThereTimedBoxOpening())
        {
            tfTimer.text = "--:--:--";
        }
        else
        {
            tfTimer.text = UIUtils.SecondsToTimeString(countDown, "0");
            tfPayToOpenButtonCostValue.text = Manager<BoxesManager>.Get().CurrentOpeningPrice().ToString();
        }
    }

    public void StopAnimation()
    {
        if (readyAnim.isPlaying)
        {
            readyAnim.Stop();
        }
    }

    public void OnBoxRelease()
    {
        // Collected and waiting boxes both open the info popup. Only a ready box is opened
        // directly.
        switch (currentState)
        {
            case TimedBox.TimedBoxState.collected:
                HandleInfoRelease();
                break;
            case TimedBox.TimedBoxState.ready:
                HandleOpenCompleteBoxRelease();
                break;
            case TimedBox.TimedBoxState.waiting:
                HandleInfoRelease();
                break;
        }
    }


    private void HandleInfoRelease()
    {
        UIUnlockBoxPopup popup = UIManager.Instance.Show<UIUnlockBoxPopup>();
        // The popup is set up only if Show returns one, and it is anchored at the tap-to-unlock
        // balloon.
        if(popup != null)
        {
            popup.Setup(localTimedBox, TapToUnlockBalloon.transform.position);
        }
    }

    private void HandleOpenCompleteBoxRelease()
    {
        // The box must be set as the selected box before OpenTimedBox is called, because the open
        // call takes no box argument.
        Manager<BoxesManager>.Get().currentSelectedTimedBox = localTimedBox;
        Manager<BoxesManager>.Get().OpenTimedBox();
    }
}
