/*
 * Drives a full-screen colored overlay whose alpha is moved toward 1 (FadeIn) or 0 (FadeOut) by
 * interpolation in LateUpdate, using unscaled real time so pauses and time scaling don't affect
 * it. Each FadeIn/FadeOut call only records a start time, start value, end value and end time, and
 * LateUpdate turns those into the alpha each frame. The fadingToBlack/fadingToTransparent flags
 * make FadeToBlack and FadeToTransparent alternate. FadeInAndOut chains black, a callback and
 * transparent in a coroutine.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UIFader : UISharedObject
{
	public CanvasGroup fadeGo;
	public Image fadeGoImage;
	public Image[] subImages;

	/// <summary>
	/// Fade end time in real seconds; any value of 0 or below means no fade is running, and
	/// LateUpdate then leaves the alpha alone.
	/// </summary>
	private float fadeEndTime = -1f;

	private float fadeStartTime = -1f;

	private float fadeStartValue;

	private float fadeEndValue;

	/// <summary>
	/// Current overlay alpha as computed by LateUpdate; the fade methods start from it when no
	/// starting value is given.
	/// </summary>
	private float fadeValue;

	private bool fadingToBlack;

	private bool fadingToTransparent;

	public float Alpha
	{
		get
		{
			return this.fadeGo.alpha;
		}
	}

	public bool IsActive()
	{
		// Any alpha above zero counts as active, including a partly faded overlay.
		return !(this.fadeGo.alpha == 0f);
	}

	private void Reset()
	{
		// Unity calls Reset in the editor, so both references come from a scene object named
		// "FadeGo" holding both a CanvasGroup and an Image.
		this.fadeGo = GameObject.Find("FadeGo").GetComponent<CanvasGroup>();
		this.fadeGoImage = GameObject.Find("FadeGo").GetComponent<Image>();
	}

	protected override void Awake()
	{
		base.Awake();
		base.BaseOffset = OffsetType.Fader;
		// Requires fadeGo, fadeGoImage and subImages to be assigned, since ResetFade uses all
		// three.
		this.ResetFade();
	}

	private void LateUpdate()
	{
		if (!this.fadeGo.gameObject.activeSelf)
		{
			return;
		}
		if (this.fadeEndTime > 0f && Time.realtimeSinceStartup >= this.fadeStartTime)
		{
			if (this.fadeEndTime > this.fadeStartTime)
			{
				float realtimeSinceStartup = Time.realtimeSinceStartup;
				// Fraction of the fade elapsed, clamped to 0..1; e.g. start 10, end 12, now 10.5
				// gives 0.25, and fading 0 to 1 yields alpha 0.25.
				float num = Mathf.Clamp01((realtimeSinceStartup - this.fadeStartTime) / (this.fadeEndTime - this.fadeStartTime));
				float num2 = 1f - num;
				this.fadeValue = this.fadeStartValue * num2 + this.fadeEndValue * num;
				// Once past the end, the exact end value is used and the fade stops; a fade ending
				// at 0 also hides the overlay object.
				if (realtimeSinceStartup > this.fadeEndTime)
				{
					this.fadeValue = this.fadeEndValue;
					this.fadeEndTime = -1f;
					if (this.fadeValue <= 0f)
					{
						this.fadeGo.gameObject.SetActive(false);
					}
				}
			}
			else
			{
				// A zero-length fade snaps straight to its end value.
				this.fadeValue = this.fadeEndValue;
				this.fadeEndTime = -1f;
			}
			this.fadeGo.alpha = this.fadeValue;
			// The overlay catches clicks only while it is more than 40% opaque.
			bool flag = this.fadeValue > 0.4f;
			if (flag != this.fadeGo.blocksRaycasts)
			{
				this.fadeGo.blocksRaycasts = flag;
			}
		}
	}

	public void ResetFade()
	{
		this.fadeEndTime = -1f;
		this.fadeStartTime = -1f;
		this.fadeValue = 0f;
		this.fadeEndTime = -1f;
		this.fadeGo.alpha = 0f;
		this.fadeGoImage.color = Color.black;
		for (int i = 0; i < this.subImages.Length; i++)
		{
			this.subImages[i].color = Color.black;
		}
		this.fadeGo.gameObject.SetActive(false);
	}

	private void FadeToBlack(float t, float delay = 0f)
	{
		// Only starts when the previous request was FadeToTransparent or the overlay is fully
		// clear, so repeated calls while already going black do nothing.
		if (!this.fadingToTransparent && this.fadeValue != 0f)
		{
			return;
		}
		this.fadingToTransparent = false;
		this.fadingToBlack = true;
		// A zero duration makes the overlay opaque at once instead of going through LateUpdate.
		if (t == 0f)
		{
			this.ResetFade();
			this.fadeGo.gameObject.SetActive(true);
			this.fadeValue = (this.fadeStartValue = (this.fadeEndValue = 1f));
			this.fadeGo.alpha = 1f;
		}
		else
		{
			this.FadeIn(Mathf.Clamp(t, 0f, t), Color.black, delay, 0f);
		}
	}

	private void FadeToTransparent(float t, float delay = 0f)
	{
		// Only runs after a FadeToBlack or when the overlay is fully opaque.
		if (!this.fadingToBlack && this.fadeValue != 1f)
		{
			return;
		}
		this.fadingToTransparent = true;
		this.fadingToBlack = false;
		this.FadeOut(Mathf.Clamp(t, 0f, t), Color.black, delay, 1f);
	}

	public void FadeInAndOut(float fWait, float fIn, float fOut, UIFader.RulesCheckFunction pFunction = null, bool bScoredParam = false)
	{
		// Ignored while any fade is on screen, so overlapping sequences can't start.
		if (this.fadeGo.gameObject.activeInHierarchy)
		{
			return;
		}
		base.StartCoroutine(this.FadeInAndOutTask(fWait, fIn, fOut, pFunction, bScoredParam));
	}

	private IEnumerator FadeInAndOutTask(float fWait, float fIn, float fOut, UIFader.RulesCheckFunction pFunction, bool bScoredParam)
	{
		yield return new WaitForSecondsRealtime(fWait);
		this.FadeToBlack(fIn, 0f);
		// The extra 0.1 s lets LateUpdate pass the fade end time and settle at full opacity before
		// the callback runs.
		yield return new WaitForSecondsRealtime(fIn + 0.1f);
		if (pFunction != null)
		{
			pFunction(bScoredParam);
		}
		this.FadeToTransparent(fOut, 0f);
		yield break;
	}

	public void FadeIn()
	{
		this.FadeIn(1f);
	}

	public void FadeIn(float duration)
	{
		this.FadeIn(duration, Color.black, 0f, 0f);
	}

	public void FadeIn(float duration, Color color)
	{
		this.FadeIn(duration, color, 0f, 0f);
	}

	public void FadeIn(float duration, Color color, float delay, float startingValue = 0f)
	{
		if (null == this.fadeGo)
		{
			return;
		}
		this.fadeGo.gameObject.SetActive(true);
		if (startingValue >= 0f)
		{
			this.fadeValue = startingValue;
		}
		this.fadeGoImage.color = color;
		for (int i = 0; i < this.subImages.Length; i++)
		{
			this.subImages[i].color = color;
		}
		this.fadeStartTime = Time.realtimeSinceStartup + delay;
		this.fadeStartValue = this.fadeValue;
		this.fadeEndValue = 1f;
		// Duration is scaled by the distance still to cover: duration 2 from a starting value of
		// 0.5 ends 1 s after the start. A negative startingValue keeps the current alpha.
		this.fadeEndTime = this.fadeStartTime + duration * (this.fadeEndValue - this.fadeStartValue);
	}

	public void FadeOut()
	{
		this.FadeOut(1f);
	}

	public void FadeOut(float duration)
	{
		this.FadeOut(duration, Color.black, 0f, 1f);
	}

	public void FadeOut(float duration, Color color)
	{
		this.FadeOut(duration, color, 0f, 1f);
	}

	public void FadeOut(float duration, Color color, float delay, float startingValue = 1f)
	{
		if (null == this.fadeGo)
		{
			return;
		}
		this.fadeGo.gameObject.SetActive(true);
		if (startingValue >= 0f)
		{
			this.fadeValue = startingValue;
		}
		this.fadeGoImage.color = color;
		for (int i = 0; i < this.subImages.Length; i++)
		{
			this.subImages[i].color = color;
		}
		this.fadeStartTime = Time.realtimeSinceStartup + delay;
		this.fadeStartValue = this.fadeValue;
		this.fadeEndValue = 0f;
		// Same scaling as FadeIn: duration 2 from alpha 0.25 takes 0.5 s.
		this.fadeEndTime = this.fadeStartTime + duration * (this.fadeStartValue - this.fadeEndValue);
	}

	public delegate void RulesCheckFunction(bool bScored);
}
