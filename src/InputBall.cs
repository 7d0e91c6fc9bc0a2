/*
 * Turns a drag that starts on the ball into a slingshot shot. It registers with InputProvider,
 * which forwards down, pressed and up events. Down starts the drag inside a touch radius around
 * the ball's screen point, and pressed updates power, aim direction and the ShotCursor. Up starts
 * a short delayed coroutine that calls the player's OnShoot and raises Shot. Radii are scaled to
 * the screen width in Awake, and Initialize waits until the game camera has a target player.
 */
using UnityEngine;
using System.Collections;



public class InputBall : MonoBehaviour, IInputReceiver
{
	public bool IsInputEnable;
	public bool IsDragging;
	public bool IsShooting;

	private bool isInitialized;

	private Plane ballGroundPlane;

	private ShotCursor shotCursorArrow;

	private GameObject targetBallObj;

	public delegate void ShotDelegate(float power, Vector3 direction);

	public event ShotDelegate Shot;

	public float ShotDelay = 0.1f;
	public float ShotThreshold = 0.06f;

	public float TouchBallAreaRadius = 100.0f;
	public float MaxTouchDistance = 300.0f;

	private float currentMaxTouchDistance = 300.0f;

	private GolfPlayer thePlayer;

	public Vector3 CurrentDirection { get; set; }

	/// <summary>
	/// exponentialShootPower is the drag distance as a 0 to 1 fraction of currentMaxTouchDistance,
	/// and shootPowerNormalized is its square.
	/// </summary>
	private float exponentialShootPower;
	private float shootPowerNormalized;

	private float currentTouchBallAreaRadius;

	public float CurrentShootPower
	{
		get
		{
			return shootPowerNormalized;
		}

		set
		{
			shootPowerNormalized = value;
		}
	}

	private bool canShoot;

	/// <summary>
	/// Ends any drag and clears canShoot so a release after resuming fires nothing, then calls the
	/// cursor's OnShoot with 0.
	/// </summary>
	void OnApplicationPause(bool pauseStatus)
	{
		IsDragging = false;
		canShoot = false;

		float shootPower = 0;
		if (shotCursorArrow)
			shotCursorArrow.OnShoot(shootPower);
	}

	void Awake()
	{
		if (InputUtils.Ratio <= 1.34)
		{//IPad ratio is 1.33f
			// Scales the authored pixel sizes from a 1024-pixel-wide reference to this screen: a
			// value of 300 on a 1536-pixel screen gives 450.
			currentMaxTouchDistance = ((MaxTouchDistance / 1024) * ((float)Screen.width));
			currentTouchBallAreaRadius = ((TouchBallAreaRadius / 1024) * ((float)Screen.width));
		}
		else
		{//original distance for iphone5
			currentMaxTouchDistance = ((MaxTouchDistance / 750) * ((float)Screen.width));
			currentTouchBallAreaRadius = ((TouchBallAreaRadius / 750) * ((float)Screen.width));
		}
	}

	void Start()
	{
		Initialize();
	}

	void Update()
	{
		if (shotCursorArrow == null && thePlayer != null)
		{
			shotCursorArrow = thePlayer.gameObject.GetComponentInChildren<ShotCursor>();
		}

		if (!IsInputEnable)
			return;

		// Initialize may have returned early before the camera had a target, so it is retried each
		// frame while input is enabled.
		if (!isInitialized)
		{
			Initialize();
		}
	}

	void Initialize()
	{
		// Without a game camera target there is no ball to aim from, so isInitialized stays false.
		if (Manager<CameraManager>.Instance.GameCamera == null || Manager<CameraManager>.Instance.GameCamera.TargetPlayer == null)
			return;

		ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);
		targetBallObj = Manager<CameraManager>.Instance.GameCamera.TargetPlayer;

        isInitialized = true;
		IsShooting = false;

		if (GameManager.Instance)
		{
			thePlayer = GameManager.Instance.ThePlayer;
		}
		else
		{
			thePlayer = FindObjectOfType<GolfPlayer>();
		}

		if (InputProvider.Instance == null)
		{
			// The provider is created on the InputsManager object if none exists, and AddReceiver
			// ignores repeats.
			Manager<InputsManager>.Instance.gameObject.AddComponent<InputProvider>();
		}

		InputProvider.Instance.AddReceiver(this);
	}

	public void SetInputEnabled(bool enable)
	{
		IsInputEnable = enable;

		if (!IsInputEnable)
		{
			IsDragging = false;
			canShoot = false;
		}
	}

	private IEnumerator OnShootDelayed(float shotPower, Vector3 direction, float delay)
	{
		float t = delay;

		// Even with a delay of 0 the loop yields once, so the shot fires no earlier than the next
		// frame.
		while (t >= 0f)
		{
			t -= Time.deltaTime;
			yield return null;
		}

		IsShooting = false;

		thePlayer.OnShoot(shotPower, direction);

		if (Shot != null)
		{
			Shot(shotPower, direction);
		}
	}

	//limit circular area when touch
	private Vector3 CircleClamp(Vector2 pos, Vector2 center, float rad)
	{
		// If pos lies farther than rad from center, it is pulled back onto the circle along the
		// same direction: center (0,0), pos (6,8) and rad 5 give (3,4).
		Vector2 v = pos - center;
		float len = v.magnitude;

		if (rad < len)
		{
			Vector2 normV = v / len;
			pos = center + normV * rad;
		}

		return pos;
	}

	#region IInputReceiver implementation

	void IInputReceiver.OnInputDown(Vector3 position)
	{
		if (!IsInputEnable)
			return;



		Vector2 mPos = Input.mousePosition;
		Vector2 ballPos = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);

		float distance = Vector2.Distance(ballPos, mPos);

		// Touching inside the radius may stop a rolling ball. This runs before the CanShoot check,
		// so it happens even when a shot is not allowed.
		if (distance < currentTouchBallAreaRadius)
		{//touched inside circle
			if (thePlayer.SpeedCheckForStopForGartenor())
				thePlayer.StopMoving(false);
		}

		if (!thePlayer.CanShoot())
		{
			return;
		}

		if (distance < currentTouchBallAreaRadius || IsDragging)
		{//pressed inside circle
			// A drag starts only on a resting ball that is not in the hole, magnetized or in a
			// moving area, and OnStartDrag fires once per drag.
			if (!thePlayer.IsMoving() && !thePlayer.IsInHole && !thePlayer.IsMagnetized && !thePlayer.IsInMovingArea)
			{
				if (!IsDragging)
				{
					shotCursorArrow.OnStartDrag();
				}

				IsDragging = true;
			}
		}
	}

	void IInputReceiver.OnInputPressed(Vector3 position)
	{
		if (!IsInputEnable)
			return;

		Vector2 mPos = Input.mousePosition;
		Vector2 ballPos = Manager<CameraManager>.Instance.MainCamera.WorldToScreenPoint(targetBallObj.transform.position);

		float distance = Vector2.Distance(ballPos, mPos);

		if (IsDragging)
		{
			// InverseLerp clamps to 0..1, and squaring makes power grow slowly at first: with a
			// max of 450, a 225-pixel pull gives 0.5 and power 0.25.
			exponentialShootPower = Mathf.InverseLerp(0f, currentMaxTouchDistance, distance);

			shootPowerNormalized = exponentialShootPower * exponentialShootPower;

			shotCursorArrow.UpdateSling(Input.mousePosition, ballPos, distance, currentMaxTouchDistance, shootPowerNormalized);

			ballGroundPlane = new Plane(Vector3.up, Manager<CameraManager>.Instance.GameCamera.TargetPlayer.transform.position);

			Ray ray = Manager<CameraManager>.Instance.MainCamera.ScreenPointToRay(Input.mousePosition);
			Vector3 fwd = targetBallObj.transform.position;

			float dist;
			if (ballGroundPlane.Raycast(ray, out dist))
			{
				fwd = ray.GetPoint(dist);
			}
			else
			{
				// When the screen ray misses the ball's plane, a point 1000 units along it is
				// dropped straight down onto the plane instead. If that also misses, fwd stays at
				// the ball.
				Vector3 farPlaneMidPoint = ray.GetPoint(1000f);

				Ray reverseRay = new Ray(farPlaneMidPoint, Vector3.down);
				float reverseDist;

				if (ballGroundPlane.Raycast(reverseRay, out reverseDist))
				{
					fwd = reverseRay.GetPoint(reverseDist);
				}
			}

			// Direction points from the finger's ground point back to the ball, so the ball goes
			// opposite to the pull.
			CurrentDirection = (targetBallObj.transform.position - fwd).normalized;

			canShoot = true;
		}
	}

	void IInputReceiver.OnInputUp(Vector3 position)
	{
		// Cleared before the enabled check, so a release always ends the drag.
		IsDragging = false;

		if (!IsInputEnable)
			return;

		if (canShoot && !thePlayer.IsMoving())
		{
			canShoot = false;

			// With ShotDelay 0.1 and power 0.25 the delay is 0.025 s, and any power under 0.15
			// fires with no delay.
			float delay = Mathf.Lerp(0, ShotDelay, CurrentShootPower);

			if (CurrentShootPower < 0.15f)
			{
				delay = 0.0f;
			}

			// Power 0.05 is below the 0.06 default threshold, so no coroutine starts, yet the
			// cursor below still gets OnShoot.
			if (shootPowerNormalized > ShotThreshold)
			{//don't shoot if shootpower too low
				StartCoroutine(OnShootDelayed(shootPowerNormalized, CurrentDirection.normalized, delay));
				IsShooting = true; //set to be true until shot has been registered
			}

			shotCursorArrow.OnShoot(delay);
		}
	}

	#endregion
}
