using UnityEngine;

/// <summary>
/// Gets the pointer events that InputProvider dispatches: press, drag and release.
/// </summary>
public interface IInputReceiver
{
    void OnInputDown(Vector3 position);

    void OnInputPressed(Vector3 position);

    void OnInputUp(Vector3 position);
}
