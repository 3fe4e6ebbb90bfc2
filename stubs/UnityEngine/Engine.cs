// Stand-in for the Unity player loop (not a Unity API): the start calls Engine.Step once a frame.
// It runs the lifecycle messages, coroutines, Invoke, trigger overlaps, end-of-frame Destroy and
// scene loads, and copies objects for Instantiate the way Unity's serialization does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FixedStep = 1f / 60f;

        internal static bool Building;
        public static readonly List<string> Errors = new List<string>();

        static readonly List<GameObject> s_objects = new List<GameObject>();
        static readonly List<Coroutine> s_routines = new List<Coroutine>();
        static readonly List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>> s_invokes = new List<KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly Dictionary<string, Object> s_resources = new Dictionary<string, Object>();
        static readonly Dictionary<string, MethodInfo[]> s_methods = new Dictionary<string, MethodInfo[]>();
        static HashSet<long> s_overlaps = new HashSet<long>();
        internal static HashSet<KeyCode> s_keysDown = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_keysPressed = new HashSet<KeyCode>();
        static string s_pendingLevel;

        // Objects created inside the returned scope are assets (prefabs, scene objects not yet loaded):
        // they get no messages until they are copied by Instantiate or woken by Load.
        public static IDisposable Assets()
        {
            return new Scope();
        }

        sealed class Scope : IDisposable
        {
            readonly bool m_was = Building;

            public Scope()
            {
                Building = true;
            }

            public void Dispose()
            {
                Building = m_was;
            }
        }

        public static void RegisterResource(string path, Object asset)
        {
            s_resources[path] = asset;
        }

        internal static Object FindResource(string path)
        {
            Object found;
            return s_resources.TryGetValue(path, out found) ? found : null;
        }

        // Loads scene objects built as assets: serialization callbacks first, then Awake/OnEnable in order.
        public static void Load(params GameObject[] roots)
        {
            foreach (GameObject root in roots)
            {
                foreach (GameObject go in Subtree(root))
                {
                    go.m_asset = false;
                    AfterDeserialize(go);
                }
            }
            foreach (GameObject root in roots)
            {
                Refresh(root);
            }
        }

        public static void Press(KeyCode key)
        {
            s_keysPressed.Add(key);
        }

        internal static void Register(GameObject go)
        {
            s_objects.Add(go);
        }

        internal static GameObject[] LiveObjects()
        {
            List<GameObject> live = new List<GameObject>();
            foreach (GameObject go in s_objects)
            {
                if (go.IsLive)
                {
                    live.Add(go);
                }
            }
            return live.ToArray();
        }

        static List<GameObject> Subtree(GameObject root)
        {
            List<GameObject> list = new List<GameObject> { root };
            for (int i = 0; i < list.Count; i++)
            {
                foreach (Transform child in list[i].transform.m_children)
                {
                    list.Add(child.gameObject);
                }
            }
            return list;
        }

        static void AfterDeserialize(GameObject go)
        {
            foreach (Component c in go.m_components.ToArray())
            {
                if (c is ISerializationCallbackReceiver receiver)
                {
                    receiver.OnAfterDeserialize();
                }
            }
        }

        // Brings the messages of a hierarchy (or one component) in line with its activity.
        internal static void Refresh(GameObject root, Component only = null)
        {
            if (!root.IsLive)
            {
                return;
            }
            foreach (GameObject go in only == null ? Subtree(root) : new List<GameObject> { root })
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if ((only == null || c == only) && c is Behaviour b)
                    {
                        Apply(b);
                    }
                }
            }
        }

        static void Apply(Behaviour b)
        {
            GameObject go = b.gameObject;
            if (b.m_destroyed || !go.IsLive)
            {
                return;
            }
            if (go.activeInHierarchy && !b.m_awoken)
            {
                b.m_awoken = true;
                Call(b, "Awake", null, false);
            }
            bool running = !b.m_destroyed && go.IsLive && go.activeInHierarchy && b.m_enabled;
            if (running && !b.m_onEnableCalled)
            {
                b.m_onEnableCalled = true;
                Call(b, "OnEnable", null, false);
            }
            else if (!running && b.m_onEnableCalled)
            {
                b.m_onEnableCalled = false;
                Call(b, "OnDisable", null, false);
            }
        }

        public static MethodInfo FindMethod(Type type, string name)
        {
            MethodInfo[] found = Methods(type, name);
            return found.Length > 0 ? found[0] : null;
        }

        static MethodInfo[] Methods(Type type, string name)
        {
            string key = type.FullName + ":" + name;
            MethodInfo[] found;
            if (!s_methods.TryGetValue(key, out found))
            {
                List<MethodInfo> list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract)
                        {
                            list.Add(m);
                        }
                    }
                    if (list.Count > 0)
                    {
                        break;
                    }
                }
                found = list.ToArray();
                s_methods[key] = found;
            }
            return found;
        }

        // Calls a message on one object; returns whether it had a receiver.
        internal static bool Call(object target, string name, object arg, bool withArg)
        {
            MethodInfo[] methods = Methods(target.GetType(), name);
            if (methods.Length == 0)
            {
                return false;
            }
            MethodInfo chosen = null;
            foreach (MethodInfo m in methods)
            {
                ParameterInfo[] ps = m.GetParameters();
                if (ps.Length == 1 && withArg && (arg == null || ps[0].ParameterType.IsInstanceOfType(arg)))
                {
                    chosen = m;
                    break;
                }
                if (ps.Length == 0 && chosen == null)
                {
                    chosen = m;
                }
            }
            if (chosen == null)
            {
                return false;
            }
            object[] args = chosen.GetParameters().Length == 1 ? new object[] { arg } : new object[0];
            try
            {
                object result = chosen.Invoke(target, args);
                if (result is IEnumerator routine && target is MonoBehaviour mb)
                {
                    StartCoroutine(mb, routine, name);
                }
            }
            catch (TargetInvocationException e)
            {
                Fail(target, name, e.InnerException);
            }
            catch (ArgumentException e)
            {
                Fail(target, name, e);
            }
            return true;
        }

        static void Fail(object target, string name, Exception e)
        {
            string message = target.GetType().Name + "." + name + ": " + e;
            Errors.Add(message);
            Debug.LogError(message);
        }

        internal static void Destroy(Object obj, bool immediate)
        {
            if (obj == null)
            {
                return;
            }
            if (!immediate)
            {
                if (obj is GameObject g)
                {
                    g.m_pendingDestroy = true;
                }
                s_pendingDestroy.Add(obj);
                return;
            }
            if (obj is GameObject go)
            {
                DestroyGameObject(go);
            }
            else if (obj is Component c && !(c is Transform))
            {
                if (c is Behaviour b)
                {
                    bool was = b.m_awoken;
                    b.m_enabled = false;
                    Apply(b);
                    if (was)
                    {
                        Call(b, "OnDestroy", null, false);
                    }
                }
                c.m_destroyed = true;
                c.gameObject.m_components.Remove(c);
            }
            else if (!(obj is Component))
            {
                obj.m_destroyed = true;
            }
        }

        static void DestroyGameObject(GameObject root)
        {
            List<GameObject> all = Subtree(root);
            foreach (GameObject go in all)
            {
                go.m_pendingDestroy = true;
                go.m_activeSelf = false;
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && b.m_onEnableCalled)
                    {
                        b.m_onEnableCalled = false;
                        Call(b, "OnDisable", null, false);
                    }
                }
            }
            foreach (GameObject go in all)
            {
                foreach (Component c in go.m_components.ToArray())
                {
                    if (c is Behaviour b && b.m_awoken)
                    {
                        Call(b, "OnDestroy", null, false);
                    }
                }
            }
            if (root.transform.parent != null)
            {
                root.transform.parent.m_children.Remove(root.transform);
            }
            foreach (GameObject go in all)
            {
                go.m_destroyed = true;
                foreach (Component c in go.m_components)
                {
                    c.m_destroyed = true;
                }
                s_objects.Remove(go);
            }
        }

        // Instantiate: copies the hierarchy with each component's serialized state; references into
        // the original point into the copy.
        internal static Object Clone(Object original)
        {
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            Dictionary<object, object> map = new Dictionary<object, object>();
            GameObject copy;
            using (Assets())
            {
                copy = CloneObject(source, null, map);
            }
            copy.name = source.name + "(Clone)";
            foreach (KeyValuePair<object, object> pair in map)
            {
                if (pair.Key is Component from && !(from is Transform))
                {
                    CopyFields(from, pair.Value, map);
                }
            }
            if (!Building)
            {
                foreach (GameObject go in Subtree(copy))
                {
                    go.m_asset = false;
                    AfterDeserialize(go);
                }
                Refresh(copy);
            }
            return original is GameObject ? copy : (Object)map[original];
        }

        static GameObject CloneObject(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            GameObject go = new GameObject(source.name);
            map[source] = go;
            map[source.transform] = go.transform;
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            go.tag = source.tag;
            go.transform.SetParent(parent, false);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            foreach (Component c in source.m_components)
            {
                if (!(c is Transform) && !c.m_destroyed)
                {
                    Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
                    cc.gameObject = go;
                    go.m_components.Add(cc);
                    map[c] = cc;
                }
            }
            foreach (Transform child in source.transform.m_children)
            {
                CloneObject(child.gameObject, go.transform, map);
            }
            return go;
        }

        static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component) && t != typeof(object); t = t.BaseType)
            {
                // Every instance field is copied, including private fields without SerializeField
                // and readonly fields, where Unity's Instantiate copies only serialized fields and
                // leaves the others as the constructor and field initializers set them.
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.DeclaringType == typeof(Behaviour) && f.Name != "m_enabled")
                    {
                        continue;
                    }
                    object value = f.GetValue(from);
                    object fresh = f.GetValue(to);
                    f.SetValue(to, CopyValue(value, fresh, f.FieldType, map));
                }
            }
        }

        static object CopyValue(object value, object fresh, Type type, Dictionary<object, object> map)
        {
            if (value == null || value is string || type.IsPrimitive || type.IsEnum)
            {
                return value;
            }
            if (value is Object obj)
            {
                object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : value;
            }
            if (value is Array array)
            {
                Type element = type.GetElementType() ?? typeof(object);
                Array result = Array.CreateInstance(element, array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    result.SetValue(CopyValue(array.GetValue(i), null, element, map), i);
                }
                return result;
            }
            if (value is IList list && type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                IList result = (IList)Activator.CreateInstance(type);
                foreach (object item in list)
                {
                    result.Add(CopyValue(item, null, element, map));
                }
                return result;
            }
            if (type.IsValueType)
            {
                return value;
            }
            // Plain delegates are carried over to the copy, and rebound when their target was
            // copied too, where Unity does not serialize plain delegates, so a copy would not get
            // them.
            if (value is Delegate d)
            {
                object target;
                return d.Target != null && map.TryGetValue(d.Target, out target) ? Delegate.CreateDelegate(d.GetType(), target, d.Method) : d;
            }
            if (value.GetType().IsSerializable && !(value is IDictionary))
            {
                object result = New(value.GetType());
                for (Type t = value.GetType(); t != null && t != typeof(object); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        f.SetValue(result, CopyValue(f.GetValue(value), f.GetValue(result), f.FieldType, map));
                    }
                }
                return result;
            }
            return fresh;
        }

        // Like Unity's serializer: the parameterless constructor when there is one, else a blank object.
        internal static object New(Type type)
        {
            return type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type);
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string name)
        {
            if (routine == null)
            {
                return null;
            }
            Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_name = name };
            Advance(c);
            if (!c.m_done)
            {
                s_routines.Add(c);
            }
            return c;
        }

        static void Advance(Coroutine c)
        {
            try
            {
                if (!c.m_routine.MoveNext())
                {
                    c.m_done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Fail(c.m_owner, c.m_name ?? "coroutine", e);
                c.m_done = true;
                return;
            }
            object y = c.m_routine.Current;
            c.m_frame = Time.frameCount;
            if (y is IEnumerator nested)
            {
                y = StartCoroutine(c.m_owner, nested, null);
            }
            else if (y is WaitForSeconds wait)
            {
                c.m_resumeAt = Time.time + wait.m_seconds;
            }
            c.m_waitFor = y;
        }

        static bool Ready(Coroutine c)
        {
            if (c.m_frame == Time.frameCount)
            {
                return false;
            }
            if (c.m_waitFor is Coroutine inner)
            {
                return inner.m_done || !s_routines.Contains(inner);
            }
            if (c.m_waitFor is WaitForSeconds)
            {
                return Time.time >= c.m_resumeAt;
            }
            // Any other yielded value, null included, resumes on a later frame, where in Unity
            // WaitForEndOfFrame resumes at the end of the same frame.
            return true;
        }

        internal static void StopCoroutines(MonoBehaviour owner, Predicate<Coroutine> match)
        {
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (c.m_owner == (object)owner && match(c))
                {
                    c.m_done = true;
                    s_routines.Remove(c);
                }
            }
        }

        internal static void Invoke(MonoBehaviour owner, string name, float delay)
        {
            s_invokes.Add(new KeyValuePair<MonoBehaviour, KeyValuePair<string, float>>(owner, new KeyValuePair<string, float>(name, Time.time + delay)));
        }

        internal static void LoadLevel(string name)
        {
            s_pendingLevel = name;
        }

        static bool Running(Behaviour b)
        {
            // Once a deferred Destroy marks the object, its behaviours get no more Start, Update
            // or LateUpdate calls in this frame, where Unity only destroys it after the Update
            // loop and the object's other scripts still get their Update.
            return !b.m_destroyed && b.m_enabled && b.gameObject.IsLive && !b.gameObject.m_pendingDestroy && b.gameObject.activeInHierarchy;
        }

        static List<Behaviour> RunningBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject go in s_objects.ToArray())
            {
                if (go.IsLive && go.activeInHierarchy)
                {
                    foreach (Component c in go.m_components)
                    {
                        if (c is Behaviour b && Running(b))
                        {
                            list.Add(b);
                        }
                    }
                }
            }
            return list;
        }

        // One frame: Start, trigger overlaps, Update, Invoke, coroutines, LateUpdate, then Destroy and scene loads.
        public static void Step(float deltaTime = FixedStep)
        {
            Time.Advance(deltaTime);
            s_keysDown = s_keysPressed;
            s_keysPressed = new HashSet<KeyCode>();

            foreach (Behaviour b in RunningBehaviours())
            {
                if (!b.m_started && Running(b))
                {
                    b.m_started = true;
                    Call(b, "Start", null, false);
                }
            }
            Physics.Step();
            foreach (Behaviour b in RunningBehaviours())
            {
                if (b.m_started && Running(b))
                {
                    Call(b, "Update", null, false);
                }
            }
            foreach (var invoke in s_invokes.ToArray())
            {
                if (invoke.Value.Value <= Time.time && s_invokes.Remove(invoke) && invoke.Key)
                {
                    Call(invoke.Key, invoke.Value.Key, null, false);
                }
            }
            foreach (Coroutine c in s_routines.ToArray())
            {
                if (c.m_done || !c.m_owner || !c.m_owner.gameObject.activeInHierarchy)
                {
                    s_routines.Remove(c);
                }
                else if (Ready(c))
                {
                    Advance(c);
                    if (c.m_done)
                    {
                        s_routines.Remove(c);
                    }
                }
            }
            foreach (Behaviour b in RunningBehaviours())
            {
                if (b.m_started && Running(b))
                {
                    Call(b, "LateUpdate", null, false);
                }
            }
            EndOfFrame();
        }

        static void EndOfFrame()
        {
            while (s_pendingDestroy.Count > 0)
            {
                Object[] pending = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                foreach (Object o in pending)
                {
                    Destroy(o, true);
                }
            }
            s_keysDown.Clear();
            if (s_pendingLevel != null)
            {
                string level = s_pendingLevel;
                s_pendingLevel = null;
                foreach (GameObject go in LiveObjects())
                {
                    if (go.transform.parent == null && !go.m_persistent && !go.m_destroyed)
                    {
                        DestroyGameObject(go);
                    }
                }
                Application.loadedLevelName = level;
                SceneManager.RaiseLoaded(level);
                foreach (Behaviour b in RunningBehaviours())
                {
                    // The argument is always 0 here, where Unity passes the build index of the
                    // scene that was loaded.
                    Call(b, "OnLevelWasLoaded", 0, true);
                }
            }
        }

        // Ends every live object and pending work, for a fresh start in the same process.
        public static void Reset()
        {
            foreach (GameObject go in LiveObjects())
            {
                if (go.transform.parent == null && !go.m_destroyed)
                {
                    DestroyGameObject(go);
                }
            }
            s_routines.Clear();
            s_invokes.Clear();
            s_pendingDestroy.Clear();
            s_keysDown.Clear();
            s_keysPressed.Clear();
            s_overlaps.Clear();
            s_pendingLevel = null;
            s_resources.Clear();
            Errors.Clear();
            Time.Reset();
        }

        internal static HashSet<long> Overlaps
        {
            get { return s_overlaps; }
            set { s_overlaps = value; }
        }
    }
}
