/*
 * Reports and processes finished holes. Send posts HOLE_COMPLETED with the given id in its
 * match_id field and the hole id. Receive looks up the player and finds its points and position in
 * the rank list. It starts the sudden death timer when the message flags it. It then updates the
 * opponent's hole progress, total score and, in standard mode, rank.
 */
using golf;
using UnityEngine;


public class OnHoleCompleted : BaseCallbackHandler {
	
	public OnHoleCompleted()
    {
        RegisterEvent(golf.req.type_enum.HOLE_COMPLETED, Receive);
    }

    public static void Send(uint playerId, int iPoints, int holeId)
    {
        Debug.Log ("SendHoleCompleted " + playerId + " holeId = " + holeId);
        
        golf.hole_completed data = new hole_completed();
        data.match_id = playerId;
        data.hole_id = (uint)holeId;
        
        golf.req req = new golf.req();
        req.type = golf.req.type_enum.HOLE_COMPLETED;
        req.hole_completed_data = data;
        GolfNetworkManager.Instance.SendRequest(NetworkManager.ConnectionType.Tcp, req);
    }

    void Receive (object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.hole_completed data = e.response.hole_completed_data;
        
        uint playerId = data.match_id;

        // If the player has no rank entry, score and position stay 0.
        int points = 0;
        int position = 0;

        GolfPlayer theGolfPlayer = GameManager.Instance.GetPlayerById (playerId);
        
        for (int i = 0; i < data.rank.Count; ++i) 
        {
            if (data.rank [i].match_id == playerId) 
            {
                points = data.rank [i].points;
                position = data.rank [i].position;
                break;
            }
        }

        if (data.start_sudden_death) 
        {
            GameManager.Instance.StartSuddenDeathTimer ();
        }

        // A message for an unknown player can only start the sudden death timer.
        if (theGolfPlayer != null) 
        {
            //incrementam numarul de gauri aici in Rush ca sa se sincronizeze cu playerul
            if ( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush )
            {
                theGolfPlayer.UpdateHoleCounter();
            }

            if (!theGolfPlayer.IsPlayer() && !theGolfPlayer.IsBot())
            {
                if(GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard)
                    theGolfPlayer.OnReachHole();  
                
                // In rush mode, a remote human opponent is reached and respawned if a reach was
                // already deferred or if its hole count differs from the local player's; otherwise
                // the reach is deferred by setting hasReachHoleDelayed. E.g. with both on hole 3
                // and nothing deferred, only the flag is set.
                if(theGolfPlayer.hasReachHoleDelayed || theGolfPlayer.HoleCounter != GameManager.Instance.ThePlayer.HoleCounter)
                {
                    if((GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush))
                    {
                        theGolfPlayer.OnReachHole();
                        theGolfPlayer.MoveToSpawnPoint();
                    }
                }
                else
                {
                    theGolfPlayer.hasReachHoleDelayed = true;
                }      
            }

            theGolfPlayer.SetTotalScore (points);

            if ( GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.standard)
            {
                theGolfPlayer.SetRank (position);
            }
        }
    }
}
