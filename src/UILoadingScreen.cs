/*
 * Loading screen with a text, a percentage and a fill bar. Show resets all three and hides the
 * bar. LoadingUpdate reveals the bar once progress is above 0 and updates it, and LoadingEnd sets
 * it full. Both sound hooks are empty, so the screen is silent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class UILoadingScreen : UIPopup
{
    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor. It binds the fields by
    /// child name, and First throws if any of those names is missing.
    /// </summary>
    private void Reset()
    {
        Text[] texts = GetComponentsInChildren<Text>();
        loadingText = texts.First(t => t.name == "LoadingText");
        loadingNumText = texts.First(t => t.name == "LoadingNumText");

        Image[] images = GetComponentsInChildren<Image>();
        loadingBar = images.First(t => t.name == "LoadingBarFg");
    }

    public override T Show<T>()
    {
        base.Show<T>();

        loadingText.text = "Loading";
        loadingNumText.text = "0%";
        loadingBar.fillAmount = 0;
        loadingBarGo.SetActive(false);

        return this as T;
    }

    [SerializeField]
    Text loadingText;
    [SerializeField]
    Text loadingNumText;
    [SerializeField]
    Image loadingBar;
    [SerializeField]
    GameObject loadingBarGo;

    public void LoadingUpdate(float value01)
    {
        if (!loadingBarGo.activeInHierarchy && value01 > 0)
        {
            loadingBarGo.SetActive(true);
        }

        // The percentage is truncated, not rounded: 0.456 shows "45%".
        float num100 = value01 * 100;
        loadingNumText.text = (int)num100 + "%";

        loadingBar.fillAmount = value01;
    }

    public void LoadingEnd()
    {
        loadingText.text = "Complete!";
        loadingNumText.text = "100%";
        loadingBar.fillAmount = 1;
    }

    public override void PlayHideSound()
    {
    }

    public override void PlayShowSound()
    {
    }


}
