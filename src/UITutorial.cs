/*
 * Tutorial overlay with a message box, a pointing hand moved onto one of two placeholders, and
 * raycast blockers and grey areas for the main and reward screens, each toggled by callers. Every
 * show hides the message and the hand and turns both raycast blockers off.
 */
using SBS.Core;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class UITutorial : UISharedObject
{
	[Header("Elements")]
	[SerializeField] Text tfMessage;
    [SerializeField] Animation textAnimation;
    [SerializeField] Animation handAnimation;
    [SerializeField] Transform timedBagPlaceholder;
	[SerializeField] Transform rewardBackPlaceholder;
	[SerializeField] GameObject raycastBlockForReward;
	[SerializeField] GameObject raycastBlockForMain;
	[SerializeField] GameObject greyAreaForReward;
	[SerializeField] GameObject greyAreaForMain;

	protected override void InvokeShowStart()
	{
		base.InvokeShowStart();
		// Grey areas are not reset on show and keep whatever state they had before.
		HideMessage();
		HideHandAnim();
		ToggleRaycastForMain(false);
		ToggleRaycastForReward(false);
		Offset = 129;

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

    public void DisplayHandAnimForTimedBox()
    {
        handAnimation.gameObject.SetActive(true);
        // The hand is moved to the placeholder's world position, so it lands wherever the layout
        // puts that placeholder; it is not reparented.
        handAnimation.transform.position = timedBagPlaceholder.position;
    }

	public void DisplayHandAnimForReward()
	{
		handAnimation.gameObject.SetActive(true);
		handAnimation.transform.position = rewardBackPlaceholder.position;
	}

    public void HideHandAnim()
    {
        handAnimation.gameObject.SetActive(false);
    }

	public void ToggleRaycastForReward(bool enabled)
	{
		raycastBlockForReward.SetActive(enabled);
	}

	public void ToggleRaycastForMain(bool enabled)
	{
		raycastBlockForMain.SetActive(enabled);
	}

	public void ToggleGrayAreaForReward(bool enabled)
	{
		greyAreaForReward.SetActive(enabled);
	}

	public void ToggleGrayAreaForMain(bool enabled)
	{
		greyAreaForMain.SetActive(enabled);
	}

    protected override void Awake()
    {
        base.Awake();

    }
}
