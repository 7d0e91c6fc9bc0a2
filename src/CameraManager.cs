using UnityEngine;

/// <summary>
/// Owns the gameplay camera: what it follows, its state (behind the ball or up in the air) and the
/// player's rotation input.
/// </summary>
public class CameraManager : Manager<CameraManager>
{
    public enum GameplaycameraState
    {
        Gameplay,
        Aereal,
    }

    public GameCamera GameCamera;

    public GameplaycameraState CurrentState { get; private set; }

    public Camera MainCamera
    {
        get { return GameCamera.Camera; }
    }

    /// <summary>
    /// Turns with the player's camera rotation, so its forward is the flat look direction.
    /// </summary>
    public Transform CameraContainer
    {
        get { return GameCamera.CameraRotator.transform; }
    }

    protected override void Awake()
    {
        base.Awake();
        if (GameCamera == null)
        {
            GameCamera = new GameObject("GameCamera").AddComponent<GameCamera>();
        }
    }

    /// <summary>
    /// Points the camera at the local player's ball and snaps it there (each hole start).
    /// </summary>
    public void Initialize()
    {
        GolfPlayer player = GameManager.Instance.ThePlayer;
        GameCamera.TargetPlayer = player.BallRigidbody.gameObject;
        GameCamera.CameraPosition.Target = player.BallRigidbody.transform;
        GameCamera.CameraPosition.SnapInstantly = true;
        CurrentState = GameplaycameraState.Gameplay;
    }

    public void SetGameplayCameraEnabled(bool enabled)
    {
        GameCamera.enabled = enabled;
        MainCamera.enabled = enabled;
    }

    public void SetGameCameraState(GameplaycameraState state)
    {
        CurrentState = state;
    }

    /// <summary>
    /// Moves the camera to a spot above the new hole for one look before the hole is shown.
    /// </summary>
    public void PreRenderScene(Vector3 preRenderPos)
    {
        GameCamera.transform.position = preRenderPos;
    }

    /// <summary>
    /// Slide input: turns the camera around the ball by the given degrees.
    /// </summary>
    public void UpdateCameraRotation(float result)
    {
        GameCamera.Rotate(result);
    }

    /// <summary>
    /// Circle input: turns the camera by the angle the finger swept around the ball.
    /// </summary>
    public void UpdateCameraRotationAngle(float angleDifference, float direction, float touchSwipeSpeed)
    {
        GameCamera.Rotate(Mathf.Abs(angleDifference) * direction);
    }
}
