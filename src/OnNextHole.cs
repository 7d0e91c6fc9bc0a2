using System.Collections.Generic;
using golf;
using UnityEngine;

/// <summary>
/// Triggered after both players have finished the current hole and proceed to the next hole
/// </summary>
public class OnNextHole : BaseCallbackHandler {

	public OnNextHole()
    {
		RegisterEvent(req.type_enum.NEXT_HOLE, Receive);
	}
    public static void Send()
    {
    }

    /// <summary>
    /// Updates the rank and the players total score, also moves to the next field when both players have finished the one
    /// </summary>
    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        // Match_id is the player whose hole is done. If it is unknown, even the rank update below
        // is skipped.
        golf.next_hole data = e.response.next_hole_data;
        
        uint playerId = data.match_id;
        GolfPlayer golfPlayer = GameManager.Instance.GetPlayerById(playerId);
        
		if(golfPlayer == null)
        {
            Debug.LogWarning("player not found OnNextHole::Receive playerID = " + playerId);
            return;
        }

        //it isn't related to any player
		if(GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard)
        {
			for (int i = 0; i < data.rank.Count; ++i)
			{
				GolfPlayer player = GameManager.Instance.GetPlayerById(data.rank[i].match_id);
				
				if (player != null)
				{
					player.SetTotalScore(data.rank[i].points);
					player.SetRank(data.rank[i].position);

				}
			}
        }

		if(golfPlayer.IsPlayer())
		{
			GameManager.Instance.GoToNextHole();
			
			// used for restarting the counter for sudden death
			GameManager.Instance.ResetSuddenDeathTimer();
            
            // When the local player advances in standard play, the hole count of every player in
            // the list is also advanced.
            if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
            {
                golfPlayer.UpdateHoleCounter();

                List<GolfPlayer> listPlayers = GameManager.Instance.GetPlayers();
                for (int i = 0; i < listPlayers.Count; ++i)
                {
                    listPlayers[i].UpdateHoleCounter();
                }
            }
		}
		else if(golfPlayer.IsBot())
		{
            // In rush, a bot is reactivated and moved to spawn.
            if(GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush)
            {
                golfPlayer.gameObject.SetActive(true);
                golfPlayer.MoveToSpawnPoint();
            }

            if(GameManager.Instance.CurrentGameState == GameState.GameStateTypes.PlayingStandard)
            {
                golfPlayer.UpdateHoleCounter();
            }
        }
    }
}
