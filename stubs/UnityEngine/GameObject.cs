// Stand-in for the Unity engine (UnityEngine): GameObject (components, activity, layer).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> m_components = new List<Component>();
        internal Transform m_transform;
        internal bool m_activeSelf = true;
        // Scene of a root object; children belong to their root's scene.
        internal SceneData m_scene;
        int m_layer;

        public GameObject(string name) : this(name, (SceneData)null)
        {
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (Type t in components)
                AddComponent(t);
        }

        internal GameObject(string name, SceneData scene)
        {
            this.name = name;
            m_scene = scene ?? Engine.SceneForNewObject();
            m_transform = new Transform();
            Engine.Register(this);
            Engine.Attach(this, m_transform);
        }

        public Transform transform => m_transform;
        public GameObject gameObject => this;

        public int layer
        {
            get => m_layer;
            set
            {
                if (value < 0 || value > 31)
                {
                    Debug.LogError("A game object can only be in one layer. The layer needs to be in the range [0...31]");
                    return;
                }
                m_layer = value;
            }
        }

        public bool activeSelf => m_activeSelf;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = m_transform; t != null; t = t.m_parent)
                {
                    if (!t.m_gameObject.m_activeSelf)
                        return false;
                }
                return true;
            }
        }

        internal GameObject Root => m_transform.root.m_gameObject;
        internal SceneData RootScene => Root.m_scene;

        public void SetActive(bool value)
        {
            // A destroyed object is ignored here without any error, where Unity throws a
            // MissingReferenceException.
            if (m_activeSelf == value || m_destroyed)
                return;
            m_activeSelf = value;
            Engine.RefreshHierarchy(this);
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_components)
            {
                if (c is T t)
                    return t;
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (Component c in m_components)
            {
                if (type.IsInstanceOfType(c))
                    return c;
            }
            return null;
        }

        public T GetComponentInChildren<T>() => GetComponentInChildren<T>(false);

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result, true);
            return result.Count > 0 ? result[0] : default;
        }

        public T[] GetComponentsInChildren<T>() => GetComponentsInChildren<T>(false);

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var result = new List<T>();
            Collect(this, includeInactive, result, false);
            return result.ToArray();
        }

        // Self first, then children depth-first in sibling order; inactive branches skipped unless asked.
        static bool Collect<T>(GameObject go, bool includeInactive, List<T> result, bool firstOnly)
        {
            if (!includeInactive && !go.activeInHierarchy)
                return false;
            foreach (Component c in go.m_components)
            {
                if (c is T t)
                {
                    result.Add(t);
                    if (firstOnly)
                        return true;
                }
            }
            foreach (Transform child in go.m_transform.m_children)
            {
                if (Collect(child.m_gameObject, includeInactive, result, firstOnly) && firstOnly)
                    return true;
            }
            return false;
        }

        // Self included; only objects active in hierarchy are searched.
        public T GetComponentInParent<T>()
        {
            for (Transform t = m_transform; t != null; t = t.m_parent)
            {
                GameObject go = t.m_gameObject;
                if (!go.activeInHierarchy)
                    continue;
                T found = go.GetComponent<T>();
                if (found != null)
                    return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (componentType == null)
                throw new ArgumentNullException(nameof(componentType));
            if (!typeof(Component).IsAssignableFrom(componentType))
                throw new ArgumentException("AddComponent requires a Component type: " + componentType);
            // A destroyed object gives an InvalidOperationException in this stub, where Unity
            // throws a MissingReferenceException.
            if (m_destroyed)
                throw new InvalidOperationException("The GameObject '" + name + "' has been destroyed.");
            if (componentType.IsAbstract || componentType.ContainsGenericParameters)
            {
                Debug.LogError("Cannot add component of abstract type " + componentType.Name + " to " + name);
                return null;
            }
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                if (componentType == typeof(RectTransform) && !(m_transform is RectTransform))
                {
                    ReplaceTransformWithRect();
                    return m_transform;
                }
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because such a component is already added to the game object!");
                return null;
            }
            if (componentType.IsDefined(typeof(DisallowMultipleComponent), true) && GetComponent(componentType) != null)
            {
                Debug.LogError("Can't add component '" + componentType.Name + "' to " + name + " because it does not allow multiple instances of the same type.");
                return null;
            }
            foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (Type required in new[] { req.m_Type0, req.m_Type1, req.m_Type2 })
                {
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                        AddComponent(required);
                }
            }
            var component = (Component)Activator.CreateInstance(componentType, true);
            Engine.Attach(this, component);
            component.OnAdded();
            Engine.RefreshComponent(component);
            return component;
        }

        // Unity replaces the Transform of an object given a RectTransform, keeping its place and values.
        internal void ReplaceTransformWithRect()
        {
            Transform old = m_transform;
            var rect = new RectTransform();
            rect.m_gameObject = this;
            rect.m_localPosition = old.m_localPosition;
            rect.m_localRotation = old.m_localRotation;
            rect.m_localScale = old.m_localScale;
            rect.m_parent = old.m_parent;
            rect.m_children.AddRange(old.m_children);
            foreach (Transform child in rect.m_children)
                child.m_parent = rect;
            if (old.m_parent != null)
            {
                int index = old.m_parent.m_children.IndexOf(old);
                old.m_parent.m_children[index] = rect;
            }
            m_components[0] = rect;
            m_transform = rect;
            rect.m_awoken = old.m_awoken;
            rect.m_enabledCalled = old.m_enabledCalled;
            old.m_children.Clear();
            old.m_parent = null;
            old.m_destroyed = true;
            Engine.ReplaceRegistered(old, rect);
        }
    }
}
