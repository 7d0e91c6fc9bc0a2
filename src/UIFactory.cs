/*
 * Builds UI instances on request. The constructor caches every database resource of type T, and
 * Get clones the first one with a K component. If none has it, it throws a UnityException.
 */
using System.Collections.ObjectModel;
using UnityEngine;
using Common;
using MonkeyGolf.Common;

#region UIFactory

public class UIFactory<T> : IFactory, IGettable where T : UIObject
{
    private ReadOnlyCollection<T> resources;

	public UIFactory()
	{
        resources = DatabaseHandler.GetAllResourcesOfType<T>();
	}

    K IGettable.Get<K>()
    {
		for (int i = 0; i < resources.Count; i++)
		{
            K script = resources[i].GetComponent<K>();
            if (script != null)
			{
                K temp = MonoBehaviour.Instantiate(script) as K;
                // Instantiate adds "(Clone)" to the name, so the resource's name is copied back.
                temp.name = script.name;
                return temp;
			}
		}

		throw new UnityException(typeof(T) + " not found in " + typeof(UIFactory<T>));
    }
}

#endregion
