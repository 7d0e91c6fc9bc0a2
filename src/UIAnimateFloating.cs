/*
 * A sine wave, driven each frame by Update, moves the object up and down; startTime of -1 marks it
 * as stopped, and StopAnimation puts it back where it began.
 */
using UnityEngine;

/// <summary>
/// Bobs the object up and down around where it was when the animation started.
/// </summary>
public class UIAnimateFloating : MonoBehaviour
{
    public float Amplitude = 5f;
    public float Period = 1f;

    private Vector3 origin;
    private float startTime = -1f;

    public void StartAnimation()
    {
        // When restarted while already running, the first origin is kept, so the current offset
        // doesn't drift into the base position.
        if (startTime < 0f)
        {
            origin = transform.localPosition;
        }
        startTime = Time.time;
    }

    public void StopAnimation()
    {
        if (startTime >= 0f)
        {
            transform.localPosition = origin;
            startTime = -1f;
        }
    }

    private void Update()
    {
        if (startTime >= 0f)
        {
            // With Period 1 and Amplitude 5, the offset is +5 at 0.25 s.
            float offset = Mathf.Sin((Time.time - startTime) * 2f * Mathf.PI / Period) * Amplitude;
            transform.localPosition = origin + new Vector3(0f, offset, 0f);
        }
    }
}
