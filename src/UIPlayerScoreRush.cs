using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Rush HUD score: the local player's points (holes completed) so far.
/// </summary>
public class UIPlayerScoreRush : MonoBehaviour
{
    public Text TfPoints;

    public void Clear()
    {
        TfPoints.text = "0";
    }

    void Update()
    {
        TfPoints.text = GameManager.Instance.ThePlayer.TotalScore.ToString();
    }
}
