/*
 * Base for a UI subsystem that owns one UIObject family T. Get returns the first cached instance
 * castable to K. Otherwise it asks a UIFactory for a new clone, caches it and runs Setup, so the
 * clone starts parented and hidden. HandlesTypeOf accepts T itself or any subclass. Showing and
 * hiding are left to subclasses, and activeObjects is never filled in this class.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

#region UISystem

public abstract class UISystem<T> : ISystem, IHideable, IShowable, IGettable, ITypeHandler where T : UIObject
{
    protected IFactory factory;

    protected List<T> instances = new List<T>();

    protected List<UIObject> activeObjects = new List<UIObject>();

    public UISystem()
    {
        factory = new UIFactory<T>();
    }

    public bool HandlesTypeOf<K>() where K : UIObject
    {
        return typeof(K).IsSubclassOf(typeof(T)) || typeof(K) == typeof(T);
    }

    public K Get<K>() where K : UIObject
    {
        K instance = null;
        for (int i = 0; i < instances.Count; i++)
        {
            // Because lookup is by cast, asking for a base type returns the first cached instance
            // of any subclass of it.
            instance = instances[i] as K;
            if (instance != null)
            {
                return instance;
            }
        }

        instance = ((IGettable)factory).Get<K>();
        instances.Add(instance as T);
        instance.Setup();

        return instance;
    }

    public abstract K Show<K>() where K : UIObject;

    public abstract K Hide<K>() where K : UIObject;

    public abstract void HideAll<K>() where K : UIObject;

    public abstract void Hide(UIObject obj);
    public abstract void Show(UIObject obj);

    public string[] GetAllInstancesForDebug()
    {
        string[] debugStrings = new string[instances.Count];
        for (int i = 0; i < instances.Count; ++i)
        {
            T instance = instances[i];
            // Produces entries such as "name => Enabled" from activeInHierarchy.
            debugStrings[i] = instance.name + " => " + ((instance.gameObject.activeInHierarchy) ? "Enabled" : "Disabled");
        }
        return debugStrings;
    }

    public List<UIObject> GetAllActiveObjects()
    {
        return activeObjects;
    }
}
#endregion
