/*
 * Rotates the camera as the first touch slides horizontally. It polls Unity's touch input directly
 * each frame rather than going through InputProvider, and ignores touches while the ball is being
 * dragged.
 */
using UnityEngine;

public class InputCameraSlide : MonoBehaviour
{
	public bool IsInputEnable;
	public bool IsDragging;

	private Vector3 lastTouchedDragPos;
	private float oodpi;

	private float kInputDistMult = 100.0f;
	private float kMinMovementMult = 0.0005f;

	void Awake()
	{
		oodpi = InputUtils.Oodpi;
	}

	void Start()
	{
	}

	void Update()
	{
		if (!IsInputEnable)
			return;

		if (Input.touchCount > 0 && !Manager<InputsManager>.Instance.InputBall.IsDragging)
		{//ignore camera if ball is being dragged

			Touch touch = Input.GetTouch(0);

			if (touch.phase == TouchPhase.Began && !IsDragging)
			{
			
				lastTouchedDragPos = touch.position;
				IsDragging = true;
			}

			if (touch.phase == TouchPhase.Moved)
			{

				if (IsDragging)
				{
					float result = 0;

					if (Manager<InputsManager>.Instance.IsInputInverted)
					{
						// Inverted input swaps the sign, and the rotation passed on is the pixel
						// change times oodpi times 100.
						result = (lastTouchedDragPos.x - touch.position.x) * oodpi * kInputDistMult;
					}
					else
					{
						result = (touch.position.x - lastTouchedDragPos.x) * oodpi * kInputDistMult;
					}

					// Moves at or below the minimum are not sent, but the stored position still
					// advances, so small moves are dropped rather than summed.
					if (Mathf.Abs(touch.position.x - lastTouchedDragPos.x) * oodpi > kMinMovementMult)
					{
						Manager<CameraManager>.Instance.UpdateCameraRotation(result);
					}

					lastTouchedDragPos = touch.position;
				}
			}

			if (touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled)
			{
				if (IsDragging)
				{
					IsDragging = false;
				}
			}
		}
	}
}
