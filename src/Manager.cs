using UnityEngine;

/// <summary>
/// Singleton base of the game's managers: the live component is Instance; Get() makes one on a new
/// GameObject when the scene has none.
/// </summary>
public class Manager<T> : MonoBehaviour where T : MonoBehaviour
{
    public static T Instance { get; protected set; }

    public static T Get()
    {
        if (Instance == null)
        {
            Instance = new GameObject(typeof(T).Name).AddComponent<T>();
        }
        return Instance;
    }

    protected virtual void Awake()
    {
        Instance = this as T;
    }
}
