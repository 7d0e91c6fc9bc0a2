/*
 * Displays a normalized power value as a whole-number percentage.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBallPowerMeter : MonoBehaviour
{
    [SerializeField] private Text text;

    private void Reset()
    {
        text = GetComponentInChildren<Text>();
    }

    public void SetValue(float normalizedValue)
    {
        // An input of 0.756 shows 76; an input of 0 shows an empty string.
        text.text = (normalizedValue * 100f).ToString("###");
    }
}
