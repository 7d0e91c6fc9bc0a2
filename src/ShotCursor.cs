using UnityEngine;

/// <summary>
/// The sling arrow under the ball while the player drags a shot; it grows with the shot power.
/// </summary>
public class ShotCursor : MonoBehaviour
{
    public GameObject Arrow;
    public float MaxArrowLength = 3f;

    public bool IsAiming { get; private set; }
    public float ShootPower { get; private set; }

    public void OnStartDrag()
    {
        IsAiming = true;
        ShootPower = 0f;
        Arrow.SetActive(true);
    }

    /// <summary>
    /// The arrow's length follows the normalized power.
    /// </summary>
    public void UpdateSling(Vector3 mousePosition, Vector2 ballPos, float distance, float currentMaxTouchDistance, float shootPowerNormalized)
    {
        ShootPower = shootPowerNormalized;
        Arrow.transform.localScale = new Vector3(1, 1, Mathf.Max(0.01f, shootPowerNormalized * MaxArrowLength));
    }

    public void OnShoot(float delay)
    {
        IsAiming = false;
        Arrow.SetActive(false);
    }
}
