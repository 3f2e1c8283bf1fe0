// Stand-in for the Unity engine (UnityEngine): Object, Component, Behaviour, MonoBehaviour and ScriptableObject.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        static int s_nextId;

        internal int m_id;
        internal bool m_destroyed;
        string m_name = "";

        public Object()
        {
            m_id = ++s_nextId;
        }

        internal static int NewId() => ++s_nextId;

        public string name
        {
            get => GetNameInternal();
            set => SetNameInternal(value);
        }

        internal virtual string GetNameInternal() => m_name;
        internal virtual void SetNameInternal(string value) => m_name = value ?? "";

        public override string ToString() => m_destroyed ? "null" : name + " (" + GetType().FullName + ")";

        public override bool Equals(object other)
        {
            Object o = other as Object;
            if (o is null && other != null)
                return false;
            return Compare(this, o);
        }

        public override int GetHashCode() => m_id;

        // A destroyed object equals null; two live objects compare by reference.
        static bool Compare(Object a, Object b)
        {
            bool aNull = a is null, bNull = b is null;
            if (aNull && bNull)
                return true;
            if (aNull)
                return b.m_destroyed;
            if (bNull)
                return a.m_destroyed;
            return ReferenceEquals(a, b);
        }

        public static bool operator ==(Object x, Object y) => Compare(x, y);
        public static bool operator !=(Object x, Object y) => !Compare(x, y);
        public static implicit operator bool(Object exists) => !(exists is null) && !exists.m_destroyed;

        // Copy used by Instantiate for objects that are neither GameObjects nor Components.
        internal virtual Object CloneObject()
        {
            Object copy = (Object)MemberwiseClone();
            copy.m_id = NewId();
            copy.m_destroyed = false;
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Cloner.Instantiate(original, null, false, null, null);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Cloner.Instantiate(original, parent, worldPositionStays, null, null);
        }

        public static void Destroy(Object obj)
        {
            Engine.DestroyDeferred(obj);
        }

        public static void Destroy(Object obj, float t)
        {
            Engine.DestroyDelayed(obj, t);
        }

        public static void DestroyImmediate(Object obj)
        {
            Engine.DestroyNow(obj, true);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (Object o in Engine.FindLive(typeof(T)))
                return (T)o;
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var result = new List<T>();
            foreach (Object o in Engine.FindLive(typeof(T)))
                result.Add((T)o);
            return result.ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_enabledCalled;

        /// <summary>
        /// Members keep working after the object is destroyed, so this still returns the transform.
        /// Unity instead throws a MissingReferenceException when a destroyed component's members
        /// are used.
        /// </summary>
        public Transform transform => m_gameObject?.m_transform;
        public GameObject gameObject => m_gameObject;

        internal override string GetNameInternal() => m_gameObject != null ? m_gameObject.name : base.GetNameInternal();

        internal override void SetNameInternal(string value)
        {
            if (m_gameObject != null)
            {
                m_gameObject.name = value;
            }
            else
            {
                base.SetNameInternal(value);
            }
        }

        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => m_gameObject.GetComponentInChildren<T>();
        public T GetComponentInChildren<T>(bool includeInactive) => m_gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>() => m_gameObject.GetComponentsInChildren<T>();
        public T[] GetComponentsInChildren<T>(bool includeInactive) => m_gameObject.GetComponentsInChildren<T>(includeInactive);
        public T GetComponentInParent<T>() => m_gameObject.GetComponentInParent<T>();

        // Engine hooks: called when added by AddComponent, when copied by Instantiate, and when the
        // component starts/stops being live, active and enabled.
        internal virtual void OnAdded()
        {
        }

        internal virtual void CopyFrom(Component source, Cloner cloner)
        {
        }

        internal virtual void OnEngineEnable()
        {
        }

        internal virtual void OnEngineDisable()
        {
        }
    }

    public class Behaviour : Component
    {
        internal bool m_enabled = true;

        public bool enabled
        {
            get => m_enabled;
            set
            {
                if (m_enabled == value)
                    return;
                m_enabled = value;
                Engine.RefreshComponent(this);
            }
        }

        // True once OnEnable has run and until OnDisable, as in Unity.
        public bool isActiveAndEnabled => m_enabledCalled && !m_destroyed;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return Coroutines.Start(this, routine);
        }

        public void StopAllCoroutines()
        {
            Coroutines.StopAll(this);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            if (type == null || !typeof(ScriptableObject).IsAssignableFrom(type) || type.IsAbstract)
            {
                Debug.LogError("Instance of " + type + " couldn't be created because it is not a non-abstract ScriptableObject type.");
                return null;
            }
            return (ScriptableObject)Activator.CreateInstance(type, true);
        }

        internal override Object CloneObject()
        {
            ScriptableObject copy = CreateInstance(GetType());
            Cloner.CopySerializedFields(this, copy, new Cloner());
            return copy;
        }
    }
}
