/*
 * Rotates the camera as a finger circles the ball's screen position. Update keeps that center
 * point and resets all state while input is disabled. The InputProvider callbacks turn the change
 * in the finger's angle around the center into calls to CameraManager.UpdateCameraRotationAngle.
 * They give way whenever the ball drag in InputBall is active.
 */
using UnityEngine;

public class InputCameraCircle : MonoBehaviour, IInputReceiver
{
	public bool IsInputEnable;

	public bool IsDragging;

	private float oodpi;

	private float currAngle;
	private float lastAngle;
	private float lastAngles;

	private float touchSwipeSpeed;

	public float flikeringTreshold;
	public float currflikeringTreshold;

	Vector3 lastMousePosition;
	Vector3 lastTouchPosition;

	Vector2 centerBallpoint = Vector2.zero;

	void Awake()
	{
		oodpi = InputUtils.Oodpi;
	}

	void Start()
	{
		if (InputProvider.Instance == null)
		{
			Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
		}

		InputProvider.Instance.AddReceiver(this);
	}

	void Update()
	{
		if (!IsInputEnable)
		{
			touchSwipeSpeed = 0;
			currAngle = 0;
			lastAngle = 0;
			IsDragging = false;
			lastAngles = 0;
			return;
		}

		if (GameManager.Instance)
		{
			if (!GameManager.Instance.ThePlayer.IsMoving())
			{
				// While the player is moving the center is not refreshed, so it stays at the
				// ball's last resting screen point.
				centerBallpoint = (Vector2)Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
			}
		}
		else
		{
			centerBallpoint = (Vector2)Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
		}
	}

	#region IInputReceiver implementation

	void IInputReceiver.OnInputDown(Vector3 position)
	{
		if (!IsInputEnable)
			return;

		if (!Manager<InputsManager>.Instance.InputBall.IsDragging)
		{
			Vector2 ballPos = centerBallpoint;

			if (!IsDragging)
			{
				lastAngle = calculateAngleRotation(position, ballPos);
				lastTouchPosition = position;
				currAngle = lastAngle;
				IsDragging = true;
			}
		}
	}

	void IInputReceiver.OnInputPressed(Vector3 position)
	{
		if (!IsInputEnable)
			return;

		if (Manager<InputsManager>.Instance.InputBall.IsDragging)
		{
			IsDragging = false;
			return;
		}

		Vector2 ballPos = centerBallpoint;

		if (IsDragging)
		{
			currAngle = calculateAngleRotation(position, ballPos);

			// Screen distance since the last event, scaled by oodpi and 100, per second.
			touchSwipeSpeed = (position - lastTouchPosition).magnitude * oodpi * 100 / Time.deltaTime;

			// Steps where the angle changes sign are skipped, and Mathf.Sign counts 0 as positive.
			if (Mathf.Sign(currAngle) == Mathf.Sign(lastAngle))
			{

				float angleDifference = lastAngle - currAngle;
				// A step in the same direction as the last applied one is used at once. A reversal
				// must be larger than currflikeringTreshold, and each ignored reversal lowers it:
				// with a threshold of 3, reversals of 1 degree are dropped three times and the
				// fourth is applied.
				if (Mathf.Sign(lastAngles) == Mathf.Sign(angleDifference))
				{
					Manager<CameraManager>.Instance.UpdateCameraRotationAngle(angleDifference, Mathf.Sign(angleDifference), touchSwipeSpeed);
					lastAngles = angleDifference;
					currflikeringTreshold = flikeringTreshold;
				}
				else
				{
					if (Mathf.Abs(angleDifference) > currflikeringTreshold)
					{
						Manager<CameraManager>.Instance.UpdateCameraRotationAngle(angleDifference, Mathf.Sign(angleDifference), touchSwipeSpeed);
						lastAngles = angleDifference;
						currflikeringTreshold = flikeringTreshold;
					}
					else
						currflikeringTreshold -= Mathf.Abs(angleDifference);
				}
			}

			lastAngle = currAngle;
		}

		lastTouchPosition = position;
	}

	void IInputReceiver.OnInputUp(Vector3 position)
	{
		IsDragging = false;

		lastTouchPosition = position;

		touchSwipeSpeed = 0;

		currAngle = 0;
		lastAngle = 0;

		IsDragging = false;
	}

	/// <summary>
	/// Returns a signed angle in degrees around targetPoint: 0 when the touch is straight below it,
	/// 90 to the right, -90 to the left and ±180 straight above. The sign flips when the finger
	/// crosses the vertical line through the center.
	/// </summary>
	private float calculateAngleRotation(Vector2 touchPoit, Vector2 targetPoint)
	{
		float firstPointX = (touchPoit - targetPoint).x;
		float firstPointY = (touchPoit - targetPoint).y;

		float x2 = -firstPointY;
		float y2 = -firstPointX;

		Vector2 newPoint = new Vector2(y2, x2);

		float angleUp = Vector2.Angle(Vector2.up, newPoint);

		if (y2 > 0)
		{
			angleUp = -angleUp;
		}

		return angleUp;
	}

	private void OnApplicationPause(bool paused)
	{
		IsDragging = false;

		touchSwipeSpeed = 0;

		currAngle = 0;
		lastAngle = 0;

		IsDragging = false;
	}

	#endregion
}
