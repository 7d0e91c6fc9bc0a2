using UnityEngine;

/// <summary>
/// Pulses its scale: Animate(t, rate) scales the original size by 1 + t * rate.
/// </summary>
public class UIResizableObject : MonoBehaviour
{
    private Vector3 originalScale;

    private void Awake()
    {
        originalScale = transform.localScale;
    }

    public void Animate(float time, float resizeRate)
    {
        transform.localScale = originalScale * (1f + time * resizeRate);
    }

    public void ResetToOriginalScale()
    {
        transform.localScale = originalScale;
    }
}
