/*
 * One selectable entry in a language list. The panel sets its selected state, and clicks on an
 * unselected entry go to the panel's OnLanguageClick.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILanguageItem : MonoBehaviour
{
    /// <summary>
    /// Static, so these colors are shared by every item and apply on each item's next UpdateGfx.
    /// </summary>
    public static Color defaultColor = new Color(1, 1, 1, 1);
    public static Color selectedColor = new Color(0.0f, 0.0f, 0.0f, 1);

    public string langId;

    [HideInInspector]
    public UILanguagePanel languagePanel;
    public GameObject selectedGo;
    public Text tfLabel;
    public Image flagImage;

    private bool selected;

    public void SetSelected(bool value)
    {
        selected = value;
        UpdateGfx();
    }

    private void UpdateGfx()
    {
        selectedGo.SetActive(selected);

        tfLabel.color = selected ? selectedColor : defaultColor;
    }

    public void Signal_OnClick()
    {
        // Clicking the language that is already selected does nothing.
        if (selected)
            return;

        languagePanel.OnLanguageClick(this);
    }
}
