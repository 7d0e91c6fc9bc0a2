using UnityEngine;

/// <summary>
/// Makes a 3D object tappable through the camera that renders it; disabled, it ignores taps.
/// </summary>
public class OnTapEvent : MonoBehaviour
{
    private Camera tapCamera;

    public void SetCamera(Camera cam)
    {
        tapCamera = cam;
    }
}
