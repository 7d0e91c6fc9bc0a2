using UnityEngine;

public class RespawnTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider collider)
    {
        // Expects the collider on a child of the player. A collider with no parent is no player's.
        var p = collider.transform.parent != null ? collider.transform.parent.GetComponent<GolfPlayer>() : null;
        if (p != null)
        {
            p.RespawnToLastShootPointDelayed(0.0f);
        }
    }
}
