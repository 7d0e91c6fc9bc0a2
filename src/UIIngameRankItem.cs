/*
 * Displays one row of the in-game leaderboard: name, score, rank and flag, coloured differently
 * for the local player than for other players. Once SetAsQuitted has run, UpdatePosition no longer
 * changes the row.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIIngameRankItem : MonoBehaviour
{
    public Text TfName;
    public Text TfScore;
    public Text TfPosition;
    public GameObject FlagGo;
    public Image MainBg;
    public Image PositionBg;
    public Image PositionBgAngle;
    
    public GameObject positionGO;
    
    [Header("Current user colors")]
    public Color currentUserColor;
    
    public Color currentUserPointsColor;
    
    public Color currentUserPositionColor;
    
    public Color currentUserPositionBgColor;

    
    [Header("Other user colors")]
    public Color otherUserColor;
    
    public Color otherUserPointsColor;
    
    public Color otherUserPositionColor;
    
    public Color otherUserPositionBgColor;

    public bool hasLeft;
    
    public void Setup(string playerName, bool itsme = false)
    {
        if (FlagGo.activeSelf)
        {
            FlagGo.SetActive(false);
        }

        // The localized suffix is added only for the local player, and only when not logged in to
        // Facebook.
        if (itsme && !GolfFacebook.Instance.IsLoggedIn)
        {
            TfName.text = string.Format("{0} ({1})", playerName, LocalizationManager.Instance.GetLocaleString("gameplay_you"));
        }
        else
        {
            TfName.text = playerName;
        }
        
        // Score and position are placeholders until UpdatePosition sets them.
        int score = 0;
        TfScore.text = score.ToString();
        
        int pos = 6;
        TfPosition.text = pos.ToString();
        
        if (itsme)
        {
            MainBg.color = currentUserColor;
            TfScore.color = currentUserPointsColor;
            TfPosition.color = currentUserPositionColor;
            PositionBg.color = currentUserPositionBgColor;
            PositionBgAngle.color = currentUserPositionBgColor;
        }
        else
        {
            MainBg.color = otherUserColor;
            TfScore.color = otherUserPointsColor;
            TfPosition.color = otherUserPositionColor;
            PositionBg.color = otherUserPositionBgColor;
            PositionBgAngle.color = otherUserPositionBgColor;
        }

    }

    public void SetFlagActive(bool active)
    {
        // Skips SetActive when the flag already matches.
        if (FlagGo.activeSelf != active)
        {
            FlagGo.SetActive(active);
        }
    }
    
    public void UpdatePosition(int score, int position, bool flagActive)
    {
        if (hasLeft == true)
        {
            return;
        }
        // A score of 0 shows as a dash.
        TfScore.text = score == 0 ? "-" : score.ToString();
        TfPosition.text = position.ToString();
        SetFlagActive(flagActive);
    }

    public void SetAsQuitted()
    {
        hasLeft = true;
        // Each call appends another suffix to the current name.
        TfName.text += " (" +  LocalizationManager.Instance.GetLocaleString("user_left") + ")";
    }
}
