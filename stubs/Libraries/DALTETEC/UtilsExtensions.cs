// Stand-in for the DALTETEC.Core.Utils extension methods (studio library); global, as their callers import no namespace for them.
using System.Collections.Generic;
using UnityEngine;

public static class UtilsExtensions
{
    // Destroys every descendant of the transform, deepest first; the transform itself stays.
    public static void DestroyChildrenRecursive(this Transform transform)
    {
        for (int i = transform.childCount - 1; i >= 0; i--)
        {
            Transform child = transform.GetChild(i);
            child.DestroyChildrenRecursive();
            Object.Destroy(child.gameObject);
        }
    }

    // Every T on the transform and its descendants, active or not, depth first.
    public static List<T> GetAllComponents<T>(this Transform transform) where T : Component
    {
        List<T> result = new List<T>();
        AddComponents(transform, result);
        return result;
    }

    private static void AddComponents<T>(Transform transform, List<T> result) where T : Component
    {
        T component = transform.GetComponent<T>();
        if (component != null)
        {
            result.Add(component);
        }
        for (int i = 0; i < transform.childCount; i++)
        {
            AddComponents(transform.GetChild(i), result);
        }
    }

    public static T Random<T>(this T[] array)
    {
        return array[UnityEngine.Random.Range(0, array.Length)];
    }
}
