using UnityEngine;

public class RespawnTrigger : MonoBehaviour {

    private void OnTriggerEnter(Collider collider)
    {
        // Expects the collider on a child of the player. A collider with no parent throws here.
        var p = collider.transform.parent.GetComponent<GolfPlayer>();
        if (p != null)
        {
            p.RespawnToLastShootPointDelayed(0.0f);
        }
    }
}
