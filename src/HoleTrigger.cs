/*
 * Decides what happens when a collider enters the cup trigger, reading the GolfPlayer from the
 * collider's parent object.
 */
using UnityEngine;



public class HoleTrigger : MonoBehaviour
{

    void OnTriggerEnter(Collider collider)
    {
        var player = collider.transform.parent.GetComponent<GolfPlayer>();

        if (player == null)
            return;

        // A local player or bot reaches the hole at once. A remote player's first entry only sets
        // hasReachHoleDelayed, and a later entry completes the hole and respawns the player only
        // in rush gameplay.
        if (player.IsPlayerOrBot()) // player
        {
            if (player != null)
            {
                player.OnReachHole();
            }
        }
        else if (player.hasReachHoleDelayed) //remote
        {
            if (GameManager.Instance.SelectedGameplayType == GameManager.GameplayTypes.rush)
            {
                player.OnReachHole();
                player.MoveToSpawnPoint();
            }
        }
        else
        {
            player.hasReachHoleDelayed = true;
        }
    }

}
