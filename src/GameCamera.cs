using UnityEngine;

/// <summary>
/// The gameplay camera. It follows CameraPosition.Target, turns with CameraRotator and looks at
/// the target from behind and above (far above in the aerial state).
/// </summary>
public class GameCamera : MonoBehaviour
{
    /// <summary>
    /// What the camera follows; SnapInstantly skips the smoothing for one frame.
    /// </summary>
    public class PositionFollower : MonoBehaviour
    {
        public Transform Target { get; set; }
        public bool SnapInstantly { get; set; }
    }

    /// <summary>
    /// Holds the camera's turn around the target in its local rotation; disabled while a script
    /// drives that rotation itself (the hole sweep).
    /// </summary>
    public class Rotator : MonoBehaviour
    {
    }

    /// <summary>
    /// The local player's ball, set for each hole; what input measures drags from.
    /// </summary>
    public GameObject TargetPlayer { get; set; }
    public PositionFollower CameraPosition;
    public Rotator CameraRotator;

    public float Distance = 6f;
    public float Height = 3f;
    public float AerealHeight = 18f;
    public float FollowSpeed = 8f;

    private Vector3 pivot;
    private float yaw;

    public Camera Camera { get; private set; }

    void Awake()
    {
        Camera = GetComponent<Camera>();
        if (Camera == null)
        {
            Camera = gameObject.AddComponent<Camera>();
        }
        if (CameraPosition == null)
        {
            CameraPosition = new GameObject("CameraPosition").AddComponent<PositionFollower>();
        }
        if (CameraRotator == null)
        {
            CameraRotator = new GameObject("CameraRotator").AddComponent<Rotator>();
        }
    }

    public void Rotate(float degrees)
    {
        if (CameraRotator.enabled)
        {
            yaw += degrees;
            CameraRotator.transform.localRotation = Quaternion.Euler(0, yaw, 0);
        }
    }

    void LateUpdate()
    {
        Transform target = CameraPosition.Target;
        if (target == null)
        {
            return;
        }

        if (CameraPosition.SnapInstantly)
        {
            pivot = target.position;
            CameraPosition.SnapInstantly = false;
        }
        else
        {
            pivot = Vector3.Lerp(pivot, target.position, Mathf.Clamp01(FollowSpeed * Time.deltaTime));
        }

        bool aereal = Manager<CameraManager>.Instance != null && Manager<CameraManager>.Instance.CurrentState == CameraManager.GameplaycameraState.Aereal;
        Vector3 offset = new Vector3(0, aereal ? AerealHeight : Height, -Distance);
        transform.position = pivot + CameraRotator.transform.localRotation * offset;
        transform.rotation = Quaternion.LookRotation(pivot - transform.position);
    }
}
