using UnityEngine;

/// <summary>
/// The camera over the 3D box scene: on while a box is shown, off once it is opened.
/// </summary>
public class UICamera3DManager : Manager<UICamera3DManager>
{
    public Camera Camera3D;

    public void OnBoxAppear()
    {
        Camera3D.enabled = true;
    }

    public void OnBoxOpen()
    {
        Camera3D.enabled = false;
    }
}
