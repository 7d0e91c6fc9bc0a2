using UnityEngine;

/// <summary>
/// A tee of a hole; a hole orders its spawn points by name and gives one to each seat.
/// </summary>
public class SpawnPoint : MonoBehaviour
{
}
