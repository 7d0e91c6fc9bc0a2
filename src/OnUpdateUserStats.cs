/*
 * Handles the end-of-match stats message: records any timed bag won, then passes ranks, a bag code
 * and progression updates to GameManager before ending the game.
 */
using System;
using UnityEngine;
using System.Linq;
using golf;

public class OnUpdateUserStats : BaseCallbackHandler
{
	public OnUpdateUserStats() {
		RegisterEvent (req.type_enum.UPDATE_USER_STATS, new NetworkEventHandler.EventHandler(Receive));
	}

	private void Receive(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        update_user_stats data = e.response.update_user_stats_data;

	    Debug.Log("<color=green> ON OnUpdateUserStats </color> " + data.rank.Count);

		Debug.LogWarning("User ends the rush match");

		// -1 means no bag, -2 means a bag was earned but no slot was free, and any other value is
		// the new bag's id.
		int timedBoxId = -1;

		if( data.timed_bag_info.new_user_timed_bag != null ) {

			Debug.LogWarning("User won timed bag - id: " + data.timed_bag_info.new_user_timed_bag.id );
			
			Manager<BoxesManager>.Get().AddTimedBoxInSlot(data.timed_bag_info.new_user_timed_bag);
            timedBoxId = (int)data.timed_bag_info.new_user_timed_bag.id;

		} else if(data.timed_bag_info.would_have_won_timed_bag == true) {

			Debug.LogWarning("User won a bag but doesn't have space!");
			
			timedBoxId = -2;
		} else {
		
			Debug.LogWarning("User did not award any timed bag ");
		
		}

		GameManager.Instance.UpdateLastMatchResults( data.rank, timedBoxId, data.progression_updates );
		// Results are stored before EndGame runs.
		GameManager.Instance.EndGame();
	}
}
