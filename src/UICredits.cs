/*
 * A credits popup whose back signal hides it through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;

public class UICredits : UIPopup
{
    public Text tfCredits;
    public Scrollbar scrollBar;
    public RectTransform scrollerContentRectTransform;
    public Animator anim;

    public void Signal_OnBackRelease()
    {
        UIManager.Instance.Hide<UICredits>();
    }
}
