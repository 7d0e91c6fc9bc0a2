/*
 * Keeps a footer tab's selected flag and paints its label with the owning footer's selected or
 * unselected colour. Initialize must run first: before it, SetState only records the state, and
 * Initialize then applies the colour for whatever state was stored.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One footer tab: its button, label and selected look.
/// </summary>
public class UIFooterButton : MonoBehaviour
{
    public enum States
    {
        Normal,
        Selected,
    }

    public Button bt;
    public Text tfLabel;
    public string labelKey;

    private UIFooter footer;
    private States state = States.Normal;

    public void Initialize(UIFooter owner)
    {
        footer = owner;
        SetupText();
        SetState(state);
    }

    public void SetupText()
    {
        // An empty labelKey leaves the prefab's label text unchanged.
        if (!string.IsNullOrEmpty(labelKey))
        {
            tfLabel.text = LocalizationManager.Instance.GetLocaleString(labelKey);
        }
    }

    public void Select()
    {
        SetState(States.Selected);
    }

    public void DeSelect()
    {
        SetState(States.Normal);
    }

    public bool IsSelected()
    {
        return state == States.Selected;
    }

    public void SetState(States newState)
    {
        state = newState;
        if (footer != null)
        {
            tfLabel.color = state == States.Selected ? footer.TextSelectedColor : footer.TextUnselectedColor;
        }
    }
}
