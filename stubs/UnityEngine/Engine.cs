// Stand-in for the Unity engine (UnityEngine): the object registry, message dispatch, destruction,
// the frame loop, and the Host members the console host and tests drive it with.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 1f / 30f;

        // While true, new GameObjects are assets (prefabs): never live, no messages, never found.
        public static bool AssetMode
        {
            get => Engine.s_assetMode;
            set => Engine.s_assetMode = value;
        }

        public static void RunFrame() => Engine.RunFrame();

        public static void RegisterScene(string name, Action build) => SceneManagement.SceneManager.Register(name, build);

        public static void PressPointer(int pointerId, Vector2 screenPosition, GameObject target) => Input.Press(pointerId, screenPosition, target);

        public static void MovePointer(int pointerId, Vector2 screenPosition) => Input.Move(pointerId, screenPosition);

        public static void ReleasePointer(int pointerId) => Input.Release(pointerId);

        public static void Reset() => Engine.Reset();
    }

    internal enum Msg
    {
        /// <summary>
        /// Call takes only these message kinds, so scripts get no other Unity messages from it,
        /// such as collision, trigger, or application pause and quit messages.
        /// </summary>
        Awake, OnEnable, Start, FixedUpdate, Update, LateUpdate, OnGUI, OnDisable, OnDestroy
    }

    internal static class Engine
    {
        internal static readonly List<GameObject> s_gameObjects = new List<GameObject>();
        internal static readonly List<GameObject> s_roots = new List<GameObject>();
        internal static readonly List<Component> s_components = new List<Component>();
        internal static bool s_assetMode;
        internal static int s_suppress;
        internal static bool s_inFrame;
        internal static readonly SceneData Asset = new SceneData("", SceneKind.Asset);
        internal static readonly SceneData Limbo = new SceneData("", SceneKind.Limbo);

        // Work other stand-ins hand to the next frame, as an SDK answers asynchronously.
        internal static readonly List<Action> s_nextFrame = new List<Action>();
        static readonly List<Object> s_pendingDestroy = new List<Object>();
        static readonly HashSet<Object> s_pendingSet = new HashSet<Object>(ReferenceEqualityComparer.Instance);
        static readonly List<KeyValuePair<double, Object>> s_delayed = new List<KeyValuePair<double, Object>>();
        static readonly Dictionary<Type, MethodInfo[]> s_messages = new Dictionary<Type, MethodInfo[]>();
        static readonly string[] s_messageNames = Enum.GetNames(typeof(Msg));

        // ---- registry ----

        internal static SceneData SceneForNewObject()
        {
            if (s_assetMode)
                return Asset;
            return SceneManagement.SceneManager.SceneForNewObject();
        }

        internal static void Register(GameObject go)
        {
            s_gameObjects.Add(go);
            s_roots.Add(go);
        }

        internal static void Attach(GameObject go, Component c)
        {
            c.m_gameObject = go;
            go.m_components.Add(c);
            s_components.Add(c);
        }

        internal static void ReplaceRegistered(Component old, Component replacement)
        {
            int index = s_components.IndexOf(old);
            if (index >= 0)
            {
                s_components[index] = replacement;
            }
            else
            {
                s_components.Add(replacement);
            }
        }

        internal static void ForgetRoot(GameObject go) => s_roots.Remove(go);

        internal static void AddRoot(GameObject go)
        {
            if (!s_roots.Contains(go))
                s_roots.Add(go);
        }

        internal static void MoveRoot(GameObject go, bool toEnd)
        {
            if (s_roots.Remove(go))
                s_roots.Insert(toEnd ? s_roots.Count : 0, go);
        }

        internal static List<GameObject> RootsOf(SceneData scene)
        {
            var result = new List<GameObject>();
            foreach (GameObject r in s_roots)
            {
                if (!r.m_destroyed && ReferenceEquals(r.m_scene, scene))
                    result.Add(r);
            }
            return result;
        }

        internal static bool IsLive(GameObject go)
        {
            return !(go is null) && !go.m_destroyed && go.RootScene.IsSceneKind;
        }

        internal static bool IsActiveLive(GameObject go) => IsLive(go) && go.activeInHierarchy;

        internal static IEnumerable<Object> FindLive(Type type)
        {
            foreach (Component c in s_components.ToArray())
            {
                if (!c.m_destroyed && type.IsInstanceOfType(c) && IsActiveLive(c.m_gameObject))
                    yield return c;
            }
            if (type.IsAssignableFrom(typeof(GameObject)))
            {
                foreach (GameObject go in s_gameObjects.ToArray())
                {
                    if (IsActiveLive(go))
                        yield return go;
                }
            }
        }

        internal static List<T> LiveComponents<T>() where T : Component
        {
            var result = new List<T>();
            foreach (Component c in s_components)
            {
                if (c is T t && !c.m_destroyed && IsActiveLive(c.m_gameObject))
                    result.Add(t);
            }
            return result;
        }

        static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_transform.m_children)
                CollectTree(child.m_gameObject, into);
        }

        static void Compact()
        {
            s_components.RemoveAll(c => c.m_destroyed);
            s_gameObjects.RemoveAll(g => g.m_destroyed);
            s_roots.RemoveAll(g => g.m_destroyed);
        }

        // ---- activation: Awake, OnEnable, OnDisable ----

        internal static void RefreshComponent(Component c)
        {
            if (s_suppress > 0 || c.m_destroyed)
                return;
            GameObject go = c.m_gameObject;
            bool active = IsActiveLive(go);
            if (active && !c.m_awoken)
            {
                c.m_awoken = true;
                if (c is MonoBehaviour awakening)
                    Call(awakening, Msg.Awake);
                if (c.m_destroyed)
                    return;
                active = IsActiveLive(go);
            }
            bool enable = active && (!(c is Behaviour b) || b.m_enabled);
            if (enable && !c.m_enabledCalled)
            {
                c.m_enabledCalled = true;
                c.OnEngineEnable();
                if (c is MonoBehaviour mb)
                    Call(mb, Msg.OnEnable);
            }
            else if (!enable && c.m_enabledCalled)
            {
                Disable(c);
            }
            if (!active && c is MonoBehaviour stopped)
                Coroutines.StopAll(stopped);
        }

        static void Disable(Component c)
        {
            c.m_enabledCalled = false;
            if (c is MonoBehaviour mb)
                Call(mb, Msg.OnDisable);
            c.OnEngineDisable();
        }

        internal static void RefreshHierarchy(GameObject go)
        {
            if (s_suppress > 0)
                return;
            var objects = new List<GameObject>();
            CollectTree(go, objects);
            var components = new List<Component>();
            foreach (GameObject g in objects)
                components.AddRange(g.m_components);
            foreach (Component c in components)
                RefreshComponent(c);
        }

        // After a scene build: every live component not yet brought up, in creation order.
        internal static void RefreshAll()
        {
            foreach (Component c in s_components.ToArray())
                RefreshComponent(c);
        }

        // ---- messages ----

        static MethodInfo[] Messages(Type type)
        {
            if (s_messages.TryGetValue(type, out MethodInfo[] found))
                return found;
            var methods = new MethodInfo[s_messageNames.Length];
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (int i = 0; i < methods.Length; i++)
            {
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    MethodInfo m = t.GetMethod(s_messageNames[i], flags, null, Type.EmptyTypes, null);
                    if (m != null && !m.IsAbstract && !m.ContainsGenericParameters)
                    {
                        methods[i] = m;
                        break;
                    }
                }
            }
            s_messages[type] = methods;
            return methods;
        }

        static bool Has(MonoBehaviour mb, Msg msg) => Messages(mb.GetType())[(int)msg] != null;

        internal static void Call(MonoBehaviour mb, Msg msg)
        {
            MethodInfo m = Messages(mb.GetType())[(int)msg];
            if (m == null)
                return;
            // DoNotWrapExceptions lets an exception thrown by a script message leave Call and
            // RunFrame, which ends the frame there. Unity instead logs the exception and goes on
            // calling other scripts.
            object result = m.Invoke(mb, BindingFlags.DoNotWrapExceptions, null, null, null);
            if (msg == Msg.Start && result is IEnumerator routine)
                mb.StartCoroutine(routine);
        }

        static List<MonoBehaviour> Snapshot(Msg msg)
        {
            var result = new List<MonoBehaviour>();
            foreach (Component c in s_components)
            {
                if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_enabledCalled && mb.m_started && Has(mb, msg))
                    result.Add(mb);
            }
            return result;
        }

        static void Pass(Msg msg)
        {
            foreach (MonoBehaviour mb in Snapshot(msg))
            {
                if (!mb.m_destroyed && mb.m_enabledCalled)
                    Call(mb, msg);
            }
        }

        // ---- destruction ----

        internal static void DestroyDeferred(Object obj)
        {
            if (obj is null || obj.m_destroyed)
                return;
            if (s_pendingSet.Add(obj))
                s_pendingDestroy.Add(obj);
        }

        internal static void DestroyDelayed(Object obj, float t)
        {
            if (obj is null || obj.m_destroyed)
                return;
            if (t <= 0f)
            {
                DestroyDeferred(obj);
                return;
            }
            s_delayed.Add(new KeyValuePair<double, Object>(Time.s_time + t, obj));
        }

        internal static void DestroyNow(Object obj, bool messages)
        {
            if (obj is null || obj.m_destroyed)
                return;
            if (obj is GameObject go)
            {
                var objects = new List<GameObject>();
                CollectTree(go, objects);
                if (messages)
                {
                    foreach (GameObject g in objects)
                    {
                        foreach (Component c in g.m_components.ToArray())
                        {
                            if (!c.m_destroyed && c.m_enabledCalled)
                                Disable(c);
                        }
                    }
                    foreach (GameObject g in objects)
                    {
                        foreach (Component c in g.m_components.ToArray())
                        {
                            if (!c.m_destroyed && c.m_awoken && c is MonoBehaviour mb)
                                Call(mb, Msg.OnDestroy);
                        }
                    }
                    if (go.m_destroyed)
                        return;
                    objects.Clear();
                    CollectTree(go, objects);
                }
                Transform t = go.m_transform;
                if (t.m_parent != null)
                {
                    t.m_parent.m_children.Remove(t);
                    t.m_parent = null;
                }
                else
                {
                    s_roots.Remove(go);
                }
                foreach (GameObject g in objects)
                {
                    g.m_destroyed = true;
                    foreach (Component c in g.m_components)
                        MarkDestroyed(c);
                }
                return;
            }
            if (obj is Component component)
            {
                if (component is Transform)
                {
                    Debug.LogError("Can't destroy Transform component of '" + component.name + "'. If you want to destroy the game object, please call 'Destroy' on the game object instead.");
                    return;
                }
                if (messages)
                {
                    if (component.m_enabledCalled)
                        Disable(component);
                    if (!component.m_destroyed && component.m_awoken && component is MonoBehaviour mb)
                        Call(mb, Msg.OnDestroy);
                    if (component.m_destroyed)
                        return;
                }
                component.m_gameObject?.m_components.Remove(component);
                MarkDestroyed(component);
                return;
            }
            obj.m_destroyed = true;
        }

        static void MarkDestroyed(Component c)
        {
            c.m_destroyed = true;
            c.m_enabledCalled = false;
            if (c is MonoBehaviour mb)
                Coroutines.StopAll(mb);
        }

        static void RunDestroys()
        {
            double now = Time.s_time;
            var due = new List<Object>();
            s_delayed.RemoveAll(entry =>
            {
                if (entry.Key <= now + 1e-6)
                {
                    due.Add(entry.Value);
                    return true;
                }
                return false;
            });
            foreach (Object o in due)
                DestroyNow(o, true);
            RunPendingDestroys();
            Compact();
        }

        static void RunPendingDestroys()
        {
            while (s_pendingDestroy.Count > 0)
            {
                var batch = s_pendingDestroy.ToArray();
                s_pendingDestroy.Clear();
                s_pendingSet.Clear();
                foreach (Object o in batch)
                    DestroyNow(o, true);
            }
        }

        internal static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.m_gameObject;
            if (go is null || go.m_destroyed || !IsLive(go))
                return;
            if (go.m_transform.m_parent != null)
            {
                Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
                return;
            }
            go.m_scene = SceneManagement.SceneManager.DontDestroyScene;
        }

        // ---- frame loop ----

        internal static void RunFrame()
        {
            if (s_inFrame)
                throw new InvalidOperationException("Host.RunFrame was called during a frame.");
            s_inFrame = true;
            try
            {
                // A Destroy asked for between frames (by the host's taps) ends the frame before.
                RunPendingDestroys();
                Time.Advance();
                SceneManagement.SceneManager.CompletePending();
                Action[] handedOn = s_nextFrame.ToArray();
                s_nextFrame.Clear();
                foreach (Action action in handedOn)
                    action();
                var starting = new List<MonoBehaviour>();
                foreach (Component c in s_components)
                {
                    if (c is MonoBehaviour mb && !mb.m_destroyed && mb.m_enabledCalled && !mb.m_started)
                        starting.Add(mb);
                }
                foreach (MonoBehaviour mb in starting)
                {
                    if (!mb.m_destroyed && mb.m_enabledCalled && !mb.m_started)
                    {
                        mb.m_started = true;
                        Call(mb, Msg.Start);
                    }
                }
                // This stub runs exactly one fixed step per frame while timeScale is above zero,
                // whereas Unity runs as many fixed steps as the elapsed time calls for, which can
                // be none or several in one frame.
                if (Time.timeScale > 0f)
                {
                    Time.s_inFixedStep = true;
                    try
                    {
                        Pass(Msg.FixedUpdate);
                        foreach (Rigidbody rb in LiveComponents<Rigidbody>())
                        {
                            if (!rb.m_destroyed && IsActiveLive(rb.m_gameObject))
                                rb.Step(Time.fixedDeltaTime);
                        }
                    }
                    finally
                    {
                        Time.s_inFixedStep = false;
                    }
                }
                Pass(Msg.Update);
                Coroutines.ResumeFrame();
                Pass(Msg.LateUpdate);
                // OnGUI is called once per frame here, whereas Unity calls it for each GUI event,
                // at least once for layout and once for repaint.
                Pass(Msg.OnGUI);
                Coroutines.ResumeEndOfFrame();
                RunDestroys();
                Input.EndFrame();
                // Changed preferences reach the file at the end of every frame here, whereas Unity
                // writes them to disk only on PlayerPrefs.Save and when the application quits.
                PlayerPrefs.SaveIfChanged();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        internal static void Reset()
        {
            s_suppress++;
            try
            {
                foreach (GameObject root in s_roots.ToArray())
                    DestroyNow(root, false);
            }
            finally
            {
                s_suppress--;
            }
            s_gameObjects.Clear();
            s_roots.Clear();
            s_components.Clear();
            s_pendingDestroy.Clear();
            s_pendingSet.Clear();
            s_delayed.Clear();
            s_nextFrame.Clear();
            s_assetMode = false;
            s_suppress = 0;
            SceneManagement.SceneManager.ResetState();
            Coroutines.ResetState();
            Input.ResetState();
            Time.ResetState();
        }
    }
}
