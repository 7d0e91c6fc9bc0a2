using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Standard-match HUD score: the local player's strokes on this hole and the match total.
/// </summary>
public class UIPlayerScoreClassic : MonoBehaviour
{
    public Text TfShots;
    public Text TfTotal;

    public void Clear()
    {
        TfShots.text = "0";
        TfTotal.text = "0";
    }

    void Update()
    {
        GolfPlayer player = GameManager.Instance.ThePlayer;
        TfShots.text = player.ShotsCount.ToString();
        TfTotal.text = player.TotalScore.ToString();
    }
}
