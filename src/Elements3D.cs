using UnityEngine;

/// <summary>
/// The 3D elements drawn over the UI (the reward page's box) and the camera that draws them.
/// </summary>
public class Elements3D : MonoBehaviour
{
    public Camera Cam;

    /// <summary>
    /// Called when play or the reward screen starts: the overlay camera draws again.
    /// </summary>
    public void OnPlayingEnter()
    {
        Cam.enabled = true;
    }
}
