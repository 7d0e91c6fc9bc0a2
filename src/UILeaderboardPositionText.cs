/*
 * Sets a number plus a localized suffix for either a rank position or a score.
 */
using UnityEngine;
using UnityEngine.UI;

public class UILeaderboardPositionText : MonoBehaviour
{
    public Text MainText;
    public Text AppendixText;
    public Image Icon;

    public void SetPositionText(int Position, bool enableIcon)
    {
        MainText.text = Position.ToString();        
        AppendixText.text = GetAppendixText(Position);
    }

    public void SetScoreText(int score, bool enableIcon)
    {
        MainText.text = score.ToString();
        AppendixText.text = GetScoreAppendixText();

    }
    
    public static string GetAppendixText(int pos)
    {
        // Positions 1 to 3 use their own suffix key; every other value, including 0 and negatives,
        // uses the key for 4. Position 2 reads rank_position_app_2, and position 11 reads
        // rank_position_app_4.
        if(pos > 0 && pos < 4)
            return LocalizationManager.Instance.GetLocaleString("rank_position_app_"+pos);
        return LocalizationManager.Instance.GetLocaleString("rank_position_app_4");
    }
    
    string GetScoreAppendixText()
    {
        return LocalizationManager.Instance.GetLocaleString("rank_score_app");
    }
}
