using UnityEngine;

/// <summary>
/// The straight aim guide of the local player's shot; GolfPlayer shows it on grass and ice.
/// </summary>
public class ShotTrajectoryHandler : MonoBehaviour
{
}
