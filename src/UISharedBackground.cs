/*
 * Shared background layer with the background offset. Show is skipped while already active, and
 * Hide fires both hide callbacks back to back and deactivates without animating.
 */
using UnityEngine;



public class UISharedBackground : UISharedObject
{
	public bool SkipAnimation { get { return skipAnimation; } set { skipAnimation = value; } }

	protected override void Awake()
	{
		base.Awake();

		BaseOffset = OffsetType.Background;
	}

	public override T Show<T>()
	{
		if (gameObject.activeInHierarchy) return this as T;
		return base.Show<T>();
	}

	public override T Hide<T>()
	{
		InvokeHideStart();
		InvokeHideEnd();
        gameObject.SetActive(false);
		return this as T;
	}

}
