using UnityEngine.UI;

/// <summary>
/// Standard-match hole result: the local player's strokes against the hole's par ("-1", "E",
/// "+2").
/// </summary>
public class UIFlyerScoreClassic : UIFlyer
{
    public Text TfScore;

    protected override void InvokeShowStart()
    {
        base.InvokeShowStart();

        GolfPlayer player = GameManager.Instance.ThePlayer;
        Hole hole = player.CurrentHole;
        int toPar = player.ShotsCount - (hole != null ? hole.Par : player.ShotsCount);
        TfScore.text = toPar == 0 ? "E" : (toPar > 0 ? "+" + toPar : toPar.ToString());
    }
}
