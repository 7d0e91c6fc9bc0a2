// Stand-in for the scenes and prefabs Unity would deserialize: serialized fields left null get blank placeholders.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public enum PlaceholderKind
    {
        Child,
        InactiveChild,
        Prefab,
        None
    }

    public static class Placeholders
    {
        public static int MaxDepth = 3;
        public static Func<Object, FieldInfo, int> ArrayLength = (owner, field) => 0;
        public static Func<Object, FieldInfo, Object> Create = (owner, field) => null;
        public static Func<Object, FieldInfo, PlaceholderKind> Policy = (owner, field) => PlaceholderKind.Child;

        static int depth;

        internal static void Reset()
        {
            MaxDepth = 3;
            ArrayLength = (owner, field) => 0;
            Create = (owner, field) => null;
            Policy = (owner, field) => PlaceholderKind.Child;
        }
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        // Fields Unity would serialize, from the base class down.
        internal static FieldInfo[] SerializedFields(Type type)
        {
            lock (fieldCache)
            {
                if (!fieldCache.TryGetValue(type, out FieldInfo[] fields))
                {
                    var list = new List<FieldInfo>();
                    for (Type t = type; t != null && t.Assembly != typeof(Object).Assembly && t != typeof(object); t = t.BaseType)
                    {
                        list.InsertRange(0, t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                            .Where(f => !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType)));
                    }
                    fields = list.ToArray();
                    fieldCache[type] = fields;
                }
                return fields;
            }
        }

        static bool IsSerializableType(Type t)
        {
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsSerializableClass(t)
                || t.IsValueType && t.Assembly == typeof(Object).Assembly;
        }

        internal static bool IsSerializableClass(Type t)
        {
            return (t.IsClass || t.IsValueType && !t.IsPrimitive && !t.IsEnum) && (t.Attributes & TypeAttributes.Serializable) != 0 && !t.IsAbstract && !t.IsGenericTypeDefinition
                && !typeof(Object).IsAssignableFrom(t) && !typeof(Delegate).IsAssignableFrom(t) && t != typeof(string)
                && t.Assembly != typeof(object).Assembly;
        }

        internal static void Fill(Object owner)
        {
            if (depth >= MaxDepth || owner.GetType().Assembly == typeof(Object).Assembly)
            {
                return;
            }
            depth++;
            try
            {
                Transform parent = (owner as Component)?.transform;
                FillFields(owner, owner, parent == null ? (Func<Transform>)null : () => parent, 0);
            }
            finally
            {
                depth--;
            }
        }

        static void FillFields(Object owner, object target, Func<Transform> parent, int level)
        {
            foreach (FieldInfo f in SerializedFields(target.GetType()))
            {
                object value = f.GetValue(target);
                // A LayerMask holding 0 is overwritten with -1, every layer. Unity's deserializer
                // keeps a stored 0, so a mask saved as Nothing reads as Everything here.
                if (value is LayerMask mask && mask.value == 0)
                {
                    f.SetValue(target, (LayerMask)(-1));
                    continue;
                }
                // An empty list from an initializer is deserialized too when the host gives it a length.
                bool emptyList = level == 0 && value is IList list && !(value is Object) && list.Count == 0 && ArrayLength(owner, f) > 0;
                if (value is Object uo ? uo : value != null && !emptyList)
                {
                    // Nested serializable classes are filled only while level is below 5. Unity's
                    // serializer allows nesting down to a depth limit of ten.
                    if (IsSerializableClass(f.FieldType) && f.FieldType.IsClass && level < 5)
                    {
                        FillFields(owner, value, Container(parent, f.Name), level + 1);
                    }
                    else if (value is IList items && !(value is Object) && level < 5)
                    {
                        // Elements a constructor put in a serialized list are deserialized like the field itself.
                        foreach (object item in items)
                        {
                            if (item != null && item.GetType().IsClass && IsSerializableClass(item.GetType()))
                            {
                                FillFields(owner, item, Container(parent, f.Name), level + 1);
                            }
                        }
                    }
                    continue;
                }
                Object supplied = level == 0 ? Create(owner, f) : null;
                if (supplied != null)
                {
                    f.SetValue(target, supplied);
                    continue;
                }
                int count = level == 0 ? ArrayLength(owner, f) : 0;
                value = MakeValue(owner, f, f.FieldType, f.Name, parent, level, count);
                if (value != null)
                {
                    f.SetValue(target, value);
                }
            }
        }

        static Func<Transform> Container(Func<Transform> parent, string name)
        {
            if (parent == null)
            {
                return null;
            }
            Transform made = null;
            return () => made ?? (made = NewChild(name, parent(), PlaceholderKind.Child).transform);
        }

        static object MakeValue(Object owner, FieldInfo f, Type t, string name, Func<Transform> parent, int level, int count)
        {
            if (t == typeof(string))
            {
                return "";
            }
            if (t.IsArray)
            {
                Type e = t.GetElementType();
                Array a = Array.CreateInstance(e, count);
                for (int i = 0; i < count; i++)
                {
                    a.SetValue(MakeValue(owner, f, e, name + "[" + i + "]", parent, level, 0), i);
                }
                return a;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(t);
                Type e = t.GetGenericArguments()[0];
                for (int i = 0; i < count; i++)
                {
                    list.Add(MakeValue(owner, f, e, name + "[" + i + "]", parent, level, 0) ?? (e.IsValueType ? Activator.CreateInstance(e) : null));
                }
                return list;
            }
            if (typeof(Object).IsAssignableFrom(t))
            {
                return MakeObject(owner, f, t, name, parent);
            }
            if (t == typeof(AnimationCurve))
            {
                return AnimationCurve.Linear(0f, 0f, 1f, 1f);
            }
            // The same five-level cut applies to new instances. Deeper serializable fields stay
            // null here, where Unity would still create them up to its depth limit.
            if (IsSerializableClass(t) && t.IsClass && level < 5 && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                object inst = Activator.CreateInstance(t, true);
                FillFields(owner, inst, Container(parent, name), level + 1);
                return inst;
            }
            return null;
        }

        static Object MakeObject(Object owner, FieldInfo f, Type t, string name, Func<Transform> parent)
        {
            bool sceneObject = t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t);
            if (!sceneObject)
            {
                return CreateAsset(t, name);
            }
            PlaceholderKind kind = Policy(owner, f);
            if (kind == PlaceholderKind.None)
            {
                return null;
            }
            if (parent == null && kind != PlaceholderKind.Prefab)
            {
                kind = PlaceholderKind.Prefab;
            }
            Type concrete = Concrete(t);
            if (concrete == null)
            {
                return null;
            }
            GameObject go = kind == PlaceholderKind.Prefab ? NewPrefab(name) : NewChild(name, parent(), kind);
            if (t == typeof(GameObject))
            {
                return go;
            }
            if (typeof(Transform).IsAssignableFrom(t))
            {
                return go.transform;
            }
            return Lifecycle.AddComponent(go, concrete, true);
        }

        static Type Concrete(Type t)
        {
            if (!t.IsAbstract)
            {
                return t;
            }
            if (t == typeof(UI.Graphic) || t == typeof(UI.MaskableGraphic)) return typeof(UI.Image);
            if (t == typeof(UI.Selectable)) return typeof(UI.Button);
            if (t == typeof(Collider)) return typeof(BoxCollider);
            if (t == typeof(Renderer)) return typeof(MeshRenderer);
            return null;
        }

        static GameObject NewChild(string name, Transform parent, PlaceholderKind kind)
        {
            var go = new GameObject(name);
            if (kind == PlaceholderKind.InactiveChild)
            {
                go.SetActive(false);
            }
            go.transform.SetParent(parent, false);
            return go;
        }

        static GameObject NewPrefab(string name)
        {
            Lifecycle.creatingAssets++;
            try
            {
                return new GameObject(name);
            }
            finally
            {
                Lifecycle.creatingAssets--;
            }
        }

        // A blank asset: a prefab carrying the component for component types, otherwise a blank instance.
        internal static Object CreateAsset(Type t, string name)
        {
            if (t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t))
            {
                Type concrete = Concrete(t);
                if (concrete == null)
                {
                    return null;
                }
                Lifecycle.creatingAssets++;
                try
                {
                    var go = new GameObject(name);
                    if (t == typeof(GameObject)) return go;
                    if (typeof(Transform).IsAssignableFrom(t)) return go.transform;
                    return Lifecycle.AddComponent(go, concrete, true);
                }
                finally
                {
                    Lifecycle.creatingAssets--;
                }
            }
            if (t.IsAbstract)
            {
                t = t == typeof(Texture) ? typeof(Texture2D) : null;
                if (t == null)
                {
                    return null;
                }
            }
            Object asset = typeof(ScriptableObject).IsAssignableFrom(t) ? ScriptableObject.CreateInstance(t) : (Object)Activator.CreateInstance(t, true);
            asset.name = name;
            return asset;
        }
    }
}
