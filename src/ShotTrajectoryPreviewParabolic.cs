using UnityEngine;

/// <summary>
/// The arced aim guide of the local player's shot; GolfPlayer shows it on sand, where shots lift.
/// </summary>
public class ShotTrajectoryPreviewParabolic : MonoBehaviour
{
}
