/*
 * Handles the two end-of-match messages. For GAME_ENDED it first records any timed bag that was
 * won, as an id passed on with the results, then branches on gameplay type. Standard mode stores
 * the results and ends the game only for FULL endings. Other modes store the results unless the
 * match is corrupt, and for sudden death they also end the game after a short delay.
 * USER_MATCH_ENDED only passes its rank list to the rush results.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using golf;


public class OnGameEnded : BaseCallbackHandler {

    public OnGameEnded()
    {
        RegisterEvent(golf.req.type_enum.GAME_ENDED, ReceiveGameEnded);
        RegisterEvent(golf.req.type_enum.USER_MATCH_ENDED, ReceiveRushMatchEnded);
    }

    void ReceiveGameEnded(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        GameManager.Instance.IsStartedPlaying = false;
        GameManager gm = GameManager.Instance;
        golf.game_ended gameEndedData = e.response.game_ended_data;

        Debug.Log("<color=green> ON GAME ENDED </color> " + gameEndedData.rank.Count);

        // Timed bag outcome passed to UpdateLastMatchResults: -1 means no bag was awarded, -2
        // means a bag was earned but no slot was free, and any other value is the id of the bag
        // placed in a slot.
        int idTimedBag = -1;

        if(gameEndedData.timed_bag_info.new_user_timed_bag != null)
		{
			Debug.LogWarning("User won timed bag - id: " + gameEndedData.timed_bag_info.new_user_timed_bag.id);
			Manager<BoxesManager>.Get().AddTimedBoxInSlot(gameEndedData.timed_bag_info.new_user_timed_bag);
            idTimedBag = (int)gameEndedData.timed_bag_info.new_user_timed_bag.id;
        }
        else if(gameEndedData.timed_bag_info.would_have_won_timed_bag)
        {
            Debug.LogWarning("User won a bag but doesn't have space!");
            idTimedBag = -2;
        }
		else
        {
            Debug.LogWarning("User did not award any timed bag ");
        }

        if(gm.SelectedGameplayType == GameManager.GameplayTypes.standard)
        {
            if(gameEndedData.type == golf.game_ended.type_enum.FULL)
            {
                if(gameEndedData.type != game_ended.type_enum.CORRUPT_MATCH)
                {
                    gm.UpdateLastMatchResults(gameEndedData.rank, idTimedBag, gameEndedData.progression_updates);
                }
                gm.EndGame();
            }
        }
        else
        {
            Debug.LogWarning("data.type " + gameEndedData.type);
            if(gameEndedData.type == game_ended.type_enum.SUDDEN_DEATH)
            {
                Manager<UIFlyersRequestsManager>.Instance.RequestInGameFlyerShow<UIFlyerSuddenDeath>();
                GameManager.Instance.UpdateLastMatchResults(gameEndedData.rank, idTimedBag, gameEndedData.progression_updates);
                // The ending runs as a coroutine on GameManager, so EndGame is called 1.5 seconds
                // after the sudden death flyer is requested.
                gm.StartCoroutine(GameEndDelayed(1.5f));
            }
            else if(gameEndedData.type != game_ended.type_enum.CORRUPT_MATCH)
            {
                // Non-sudden-death endings in this branch store their results but do not call
                // EndGame here.
                GameManager.Instance.UpdateLastMatchResults(gameEndedData.rank, idTimedBag, gameEndedData.progression_updates);
            }
        }
    }

    IEnumerator GameEndDelayed(float waitFor)
    {
        yield return new WaitForSeconds(waitFor);
        GameManager.Instance.EndGame();
    }
    
    void ReceiveRushMatchEnded(object sender, NetworkEventHandler.OnMessageReceivedEventArgs e)
    {
        golf.user_match_ended data = e.response.user_match_ended_data;
        
        Debug.Log("<color=green> ReceiveRushMatchEnded </color> " + data.match_id);
            
        GameManager.Instance.UpdateLastMatchResultsForRush(data.rank);
    }
    
}
