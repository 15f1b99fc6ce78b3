// Stand-in for the Unity engine (UnityEngine.Object): a plain .NET version written for this project,
// so the game's scripts build and run without Unity. Destroyed objects compare equal to null, as in
// the engine; Instantiate clones a GameObject tree and copies its components' fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        static int nextId;
        internal static readonly List<Object> all = new List<Object>();

        readonly int id = ++nextId;
        string objectName = "";
        internal bool destroyed;

        public Object()
        {
            all.Add(this);
        }

        public virtual string name
        {
            get { return objectName; }
            set { objectName = value; }
        }

        public HideFlags hideFlags { get; set; }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other)
        {
            return other is Object o ? this == o : other == null && !Alive(this);
        }

        public override int GetHashCode()
        {
            return id;
        }

        static bool Alive(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aLive = Alive(a), bLive = Alive(b);
            if (!aLive || !bLive)
                return aLive == bLive;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return Alive(o);
        }

        // Destroys the object at the end of the frame, or after t seconds.
        public static void Destroy(Object obj, float t)
        {
            if (!Alive(obj))
                return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void Destroy(Object obj)
        {
            Destroy(obj, 0f);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null)
                go.transform.root.gameObject.persistent = true;
        }

        internal virtual void OnDestroyed()
        {
        }

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Clone(original);
        }

        public static Object FindObjectOfType(Type type)
        {
            return FindObjectsOfType(type).FirstOrDefault();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object[] FindObjectsOfType(Type type)
        {
            return all.Where(o => Alive(o) && type.IsInstanceOfType(o) && Findable(o)).ToArray();
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
        }

        static bool Findable(Object o)
        {
            Component c = o as Component;
            if (c != null)
                return c.gameObject.activeInHierarchy && (!(c is Behaviour b) || b.enabled);
            GameObject go = o as GameObject;
            return go == null || go.activeInHierarchy;
        }
    }

    [Flags]
    public enum HideFlags
    {
        HideInHierarchy = 1
    }

    // Copies a GameObject tree with its components, the way Instantiate does: fields that point into the
    // original tree point into the copy; the tree's transforms are rebuilt, not copied.
    static class Cloner
    {
        internal static Object Clone(Object original)
        {
            if (original == null)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
            if (sourceGo == null)
                return CloneAsset(original);

            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject copy = CloneTree(sourceGo, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component && !(pair.Key is Transform))
                    CopyFields(pair.Key, pair.Value, map);
            // The copy is at the scene's root, where the original is in the world.
            copy.transform.localPosition = sourceGo.transform.position;
            copy.transform.localRotation = sourceGo.transform.rotation;
            copy.name = sourceGo.name + "(Clone)";
            copy.Wake();
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject source, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            map[source] = go;
            map[source.transform] = go.transform;
            go.layer = source.layer;
            go.tag = source.tag;
            go.activeSelfValue = source.activeSelf;
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.components)
            {
                if (c is Transform)
                    continue;
                map[c] = go.AddComponentUnwoken(c.GetType());
            }
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CloneTree(child.gameObject, map);
                childCopy.transform.SetParent(go.transform, false);
            }
            return go;
        }

        static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            CopyFields(original, copy, new Dictionary<object, object>(ReferenceEqualityComparer.Instance));
            copy.name = original.name + "(Clone)";
            return copy;
        }

        // The fields the engine keeps for an object: for the game's scripts, its serialized fields (public
        // or [SerializeField], of a serializable type); for the stand-ins' own types, all their state.
        internal static IEnumerable<FieldInfo> Fields(Type type)
        {
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(Component) && t != typeof(Behaviour) && t != typeof(MonoBehaviour); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (t.Assembly == typeof(Object).Assembly ? !typeof(Delegate).IsAssignableFrom(f.FieldType) : Serialized(f))
                        yield return f;
        }

        static bool Serialized(FieldInfo f)
        {
            return !f.IsInitOnly && (f.Attributes & FieldAttributes.NotSerialized) == 0 && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && SerializableType(f.FieldType, true);
        }

        static bool SerializableType(Type t, bool allowList)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (allowList && t.IsArray && t.GetArrayRank() == 1)
                return SerializableType(t.GetElementType(), false);
            if (allowList && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
                return SerializableType(t.GetGenericArguments()[0], false);
            return !t.IsArray && !t.IsInterface && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t) && t.IsDefined(typeof(SerializableAttribute), false)
                && !(t.IsGenericType && t.Namespace != null && t.Namespace.StartsWith("System"));
        }

        // As after loading a scene, serialized fields of a serializable class, array or list type are never null.
        internal static void FillSerialized(object target, int depth)
        {
            if (depth > 7)
                return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                Type t = f.FieldType;
                if (f.DeclaringType.Assembly == typeof(Object).Assembly || f.GetValue(target) != null || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                    continue;
                if (t.IsArray)
                    f.SetValue(target, Array.CreateInstance(t.GetElementType(), 0));
                else if (t.IsClass && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
                {
                    object value = Activator.CreateInstance(t, true);
                    FillSerialized(value, depth + 1);
                    f.SetValue(target, value);
                }
            }
        }

        static void CopyFields(object source, object target, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in Fields(source.GetType()))
                f.SetValue(target, CopyValue(f.GetValue(source), map));
            if (source is Behaviour b)
                ((Behaviour)target).enabledValue = b.enabled;
        }

        static object CopyValue(object value, Dictionary<object, object> map)
        {
            if (value == null)
                return null;
            object mapped;
            if (map.TryGetValue(value, out mapped))
                return mapped;
            Type type = value.GetType();
            if (value is Object || type.IsPrimitive || type.IsEnum || value is string || value is Delegate)
                return value;
            if (type.IsArray)
            {
                Array source = (Array)value;
                if (source.Rank != 1)
                    return source.Clone();
                Array copy = Array.CreateInstance(type.GetElementType(), source.Length);
                for (int i = 0; i < source.Length; i++)
                    copy.SetValue(CopyValue(source.GetValue(i), map), i);
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                System.Collections.IList source = (System.Collections.IList)value;
                System.Collections.IList copy = (System.Collections.IList)Activator.CreateInstance(type);
                foreach (object item in source)
                    copy.Add(CopyValue(item, map));
                return copy;
            }
            if (type.IsValueType && type.Namespace == "UnityEngine")
                return value;
            if (type.IsValueType || type.IsDefined(typeof(SerializableAttribute), false))
            {
                object copy = type.IsValueType ? value : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
                // Registering the copy before its fields are copied means that two fields sharing
                // one [Serializable] class instance in the original also share one copy in the
                // clone. Unity serializes such objects inline, so there each field gets its own
                // copy.
                if (!type.IsValueType)
                    map[value] = copy;
                foreach (FieldInfo f in Fields(type))
                    f.SetValue(copy, CopyValue(f.GetValue(value), map));
                return copy;
            }
            return value;
        }
    }
}
