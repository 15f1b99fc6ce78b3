// Stand-in for the Unity engine's player loop. The host program (start/ or a test) calls
// Engine.Step(seconds) once per frame: Start before a behaviour's first Update, then Update, coroutines,
// Invoke timers, legacy Animations, LateUpdate, end-of-frame coroutines and the deferred Destroy calls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// The loop's state lives in the roots list, the queue of pending destroys and the unload flag.
    /// Each phase of Step walks a fresh snapshot of the live behaviours, so a behaviour made during
    /// one phase joins the next phase of the same frame. Message methods are found by reflection
    /// and cached per type and name.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        static readonly List<KeyValuePair<Object, float>> pendingDestroy = new List<KeyValuePair<Object, float>>();
        // Set by Application.LoadLevel: the scene is unloaded at the end of the frame.
        internal static bool unloadPending;

        internal sealed class Timer
        {
            internal readonly string method;
            internal readonly float due;

            internal Timer(string method, float due)
            {
                this.method = method;
                this.due = due;
            }
        }

        /// <summary>Runs one frame of the given length.</summary>
        public static void Step(float seconds)
        {
            Time.Advance(seconds);
            // No FixedUpdate, physics or OnGUI pass runs here, unlike Unity's player loop.
            foreach (MonoBehaviour b in Live())
                if (b && !b.started && b.awoken && b.isActiveAndEnabled)
                {
                    b.started = true;
                    object result = Messages.Call(b, "Start", null);
                    if (result is System.Collections.IEnumerator routine && b && b.gameObject.activeInHierarchy)
                        b.StartCoroutine(routine);
                }
            foreach (MonoBehaviour b in Live())
                if (b && b.started && b.isActiveAndEnabled)
                    Messages.Call(b, "Update", null);
            foreach (MonoBehaviour b in Live())
                if (b && b.gameObject.activeInHierarchy)
                    foreach (Coroutine c in b.coroutines.ToList())
                        if (!c.atEndOfFrame && c.Ready())
                            c.Advance();
            foreach (MonoBehaviour b in Live())
                RunTimers(b);
            foreach (Animation a in Object.all.OfType<Animation>().ToList())
                if (a && a.isActiveAndEnabled)
                    a.Advance(Time.deltaTime);
            foreach (MonoBehaviour b in Live())
                if (b && b.started && b.isActiveAndEnabled)
                    Messages.Call(b, "LateUpdate", null);
            foreach (MonoBehaviour b in Live())
                if (b && b.gameObject.activeInHierarchy)
                    foreach (Coroutine c in b.coroutines.ToList())
                        if (c.atEndOfFrame)
                            c.Advance();
            foreach (var pair in pendingDestroy.ToList())
                if (pair.Value <= Time.time)
                {
                    pendingDestroy.Remove(pair);
                    DestroyNow(pair.Key);
                }
            if (unloadPending)
            {
                unloadPending = false;
                UnloadScene();
            }
        }

        /// <summary>Runs frames of the given length until done() is true or maxSeconds of game time pass; returns done().
        /// Each frame also lets a millisecond of real time pass, for downloads and other work off the frame loop.</summary>
        public static bool StepUntil(Func<bool> done, float maxSeconds, float frame = 1f / 30f)
        {
            float end = Time.time + maxSeconds;
            while (!done())
            {
                if (Time.time >= end)
                    return false;
                Step(frame);
                System.Threading.Thread.Sleep(1);
            }
            return true;
        }

        /// <summary>Destroys every object, persistent ones too, and clears what the engine keeps between frames.</summary>
        public static void Reset()
        {
            // Destroying can make new objects (an OnDestroy that reaches a singleton): pass again until none is left.
            for (int pass = 0; pass < 10; pass++)
            {
                List<GameObject> live = Object.all.OfType<GameObject>().Where(g => g).ToList();
                if (live.Count == 0)
                    break;
                foreach (GameObject go in live)
                    DestroyNow(go);
            }
            roots.Clear();
            pendingDestroy.Clear();
            unloadPending = false;
            Object.all.RemoveAll(o => o is Component || o is GameObject);
            Time.Reset();
        }

        static List<MonoBehaviour> Live()
        {
            return Object.all.OfType<MonoBehaviour>().Where(b => b && b.gameObject != null).ToList();
        }

        static void RunTimers(MonoBehaviour b)
        {
            if (!b || !b.gameObject.activeInHierarchy)
                return;
            foreach (Timer t in b.timers.ToList())
            {
                if (t.due > Time.time || !b.timers.Contains(t))
                    continue;
                b.timers.Remove(t);
                // When no method matches the timer's name, the timer is dropped without any
                // message here, while Unity logs an error that the method couldn't be called.
                Messages.Call(b, t.method, null);
                if (!b)
                    return;
            }
        }

        internal static void Wake(Component c)
        {
            if (c.awoken || !c)
                return;
            c.awoken = true;
            if (c is MonoBehaviour m)
            {
                Messages.Call(m, "Awake", null);
                if (m && m.enabledValue && m.gameObject.activeInHierarchy)
                    Messages.Call(m, "OnEnable", null);
            }
        }

        internal static void SetEnabled(Behaviour b, bool enabled)
        {
            if (b is MonoBehaviour m)
                Messages.Call(m, enabled ? "OnEnable" : "OnDisable", null);
        }

        // Runs Awake/OnEnable (activating) or OnDisable (deactivating) through a tree whose active state
        // changes. Deactivation is called before the change, activation after it.
        internal static void ChangeActive(GameObject go, bool active)
        {
            if (!go.activeSelf)
                return;
            foreach (Component c in go.components.ToList())
            {
                if (!c)
                    continue;
                if (active)
                {
                    if (!c.awoken)
                        Wake(c);
                    else if (c is MonoBehaviour m && m.enabledValue)
                        Messages.Call(m, "OnEnable", null);
                }
                else if (c is MonoBehaviour m && c.awoken)
                {
                    if (m.enabledValue)
                        Messages.Call(m, "OnDisable", null);
                    foreach (Coroutine routine in m.coroutines.ToList())
                        routine.Stop();
                }
            }
            foreach (Transform child in go.transform.children.ToList())
                ChangeActive(child.gameObject, active);
        }

        internal static void ScheduleDestroy(Object obj, float delay)
        {
            pendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if ((object)obj == null || obj.destroyed)
                return;
            if (obj is Transform)
                return;
            if (obj is MonoBehaviour m)
            {
                if (m.awoken && m.enabledValue && m.gameObject != null && m.gameObject.activeInHierarchy)
                    Messages.Call(m, "OnDisable", null);
                if (m.awoken)
                    Messages.Call(m, "OnDestroy", null);
                foreach (Coroutine routine in m.coroutines.ToList())
                    routine.Stop();
                m.timers.Clear();
            }
            obj.OnDestroyed();
            obj.destroyed = true;
            if (obj is GameObject go)
                go.transform.destroyed = true;
            Object.all.Remove(obj);
        }

        // Destroys what is not marked DontDestroyOnLoad, as loading a scene does.
        internal static void UnloadScene()
        {
            foreach (GameObject go in roots.ToList())
                if (go && !go.persistent)
                    DestroyNow(go);
        }

        internal static Type FindType(string name)
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type t = assembly.GetType(name, false);
                if (t != null)
                    return t;
            }
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                Type[] types;
                try { types = assembly.GetTypes(); }
                catch (System.Reflection.ReflectionTypeLoadException e) { types = e.Types.Where(t => t != null).ToArray(); }
                Type t = types.FirstOrDefault(x => x.Name == name);
                if (t != null)
                    return t;
            }
            return null;
        }
    }

    // Finds and calls the message methods (Awake, Update, SendMessage targets…) of a behaviour by name.
    static class Messages
    {
        static readonly Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]> cache =
            new Dictionary<KeyValuePair<Type, string>, System.Reflection.MethodInfo[]>();

        static System.Reflection.MethodInfo[] Find(Type type, string name)
        {
            var key = new KeyValuePair<Type, string>(type, name);
            System.Reflection.MethodInfo[] found;
            if (!cache.TryGetValue(key, out found))
            {
                var list = new List<System.Reflection.MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                    list.AddRange(t.GetMethods(System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.DeclaredOnly)
                        .Where(mi => mi.Name == name && mi.GetParameters().Length <= 1 && !mi.IsGenericMethodDefinition
                            && !list.Any(o => o.GetBaseDefinition() == mi.GetBaseDefinition())));
                cache[key] = found = list.ToArray();
            }
            return found;
        }

        // Calls the method; returns what it returned (null when it has none).
        internal static object Call(MonoBehaviour target, string name, object argument)
        {
            object result;
            Invoke(target, name, argument, false, out result);
            return result;
        }

        internal static bool Invoke(MonoBehaviour target, string name, object argument, bool withArgument)
        {
            object result;
            return Invoke(target, name, argument, withArgument, out result);
        }

        static bool Invoke(MonoBehaviour target, string name, object argument, bool withArgument, out object result)
        {
            result = null;
            var methods = Find(target.GetType(), name);
            var withOne = methods.FirstOrDefault(mi => mi.GetParameters().Length == 1 && (argument == null ? !mi.GetParameters()[0].ParameterType.IsValueType : mi.GetParameters()[0].ParameterType.IsInstanceOfType(argument)));
            var withNone = methods.FirstOrDefault(mi => mi.GetParameters().Length == 0);
            var method = withArgument ? withOne ?? withNone : withNone;
            if (method == null)
                return false;
            try
            {
                result = method.Invoke(target, method.GetParameters().Length == 1 ? new[] { argument } : null);
            }
            catch (System.Reflection.TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
