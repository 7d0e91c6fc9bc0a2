global using MonkeyGolf.Common;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;
using Object = UnityEngine.Object;

namespace MonkeyGolf.Common
{
    /// <summary>
    /// Hands out the assets under Resources: every prefab of a type (the UI factories) and the
    /// single database asset of a type. Each list is loaded once and kept while its assets live.
    /// </summary>
    public static class DatabaseHandler
    {
        private static readonly Dictionary<Type, object> loaded = new Dictionary<Type, object>();

        public static ReadOnlyCollection<T> GetAllResourcesOfType<T>() where T : Object
        {
            object resources;
            if (!loaded.TryGetValue(typeof(T), out resources) || !IsAlive((ReadOnlyCollection<T>)resources))
            {
                resources = Array.AsReadOnly(Resources.LoadAll<T>(""));
                loaded[typeof(T)] = resources;
            }
            return (ReadOnlyCollection<T>)resources;
        }

        private static bool IsAlive<T>(ReadOnlyCollection<T> resources) where T : Object
        {
            return resources.Count == 0 || resources[0] != null;
        }

        /// <summary>
        /// The first asset of type T; null when there is none.
        /// </summary>
        public static T GetDatabaseOfType<T>() where T : Object
        {
            ReadOnlyCollection<T> databases = GetAllResourcesOfType<T>();
            return databases.Count > 0 ? databases[0] : null;
        }
    }
}
