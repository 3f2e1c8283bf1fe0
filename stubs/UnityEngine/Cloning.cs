// Stand-in for the Unity engine (UnityEngine): Instantiate's copy of a hierarchy, with the fields
// copied the way Unity's serializer copies them and references into the original remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// [Serializable] and [NonSerialized] are read through the (obsolete-marked) metadata flags.
#pragma warning disable SYSLIB0050

namespace UnityEngine
{
    internal sealed class Cloner
    {
        const int MaxDepth = 10;
        static readonly Assembly s_engine = typeof(Object).Assembly;

        readonly Dictionary<Object, Object> m_map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
        readonly List<KeyValuePair<Component, Component>> m_pairs = new List<KeyValuePair<Component, Component>>();

        internal Object Remap(Object o)
        {
            if (o is null)
                return null;
            return m_map.TryGetValue(o, out Object clone) ? clone : o;
        }

        internal T Remap<T>(T o) where T : Object => (T)Remap((Object)o);

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!original)
                throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject source = original as GameObject ?? (original as Component)?.m_gameObject;
            if (source is null)
            {
                Object copy = original.CloneObject();
                copy.name = original.name + "(Clone)";
                return copy;
            }
            if (!parent)
                parent = null;
            var cloner = new Cloner();
            GameObject root = cloner.CloneTree(source, null);
            foreach (KeyValuePair<Component, Component> pair in cloner.m_pairs)
                cloner.CopyComponent(pair.Key, pair.Value);
            root.name = source.name + "(Clone)";
            Transform st = source.m_transform, rt = root.m_transform;
            if (position.HasValue)
            {
                rt.m_localPosition = position.Value;
                rt.m_localRotation = Quaternion.Normalize(rotation ?? Quaternion.identity);
            }
            else if (parent == null || worldPositionStays)
            {
                rt.m_localPosition = st.position;
                rt.m_localRotation = st.rotation;
            }
            if (parent != null)
            {
                rt.SetParent(parent, worldPositionStays);
            }
            else
            {
                root.m_scene = Engine.SceneForNewObject();
                Engine.RefreshHierarchy(root);
            }
            return cloner.Remap(original);
        }

        GameObject CloneTree(GameObject source, GameObject parentClone)
        {
            var go = new GameObject(source.name, Engine.Limbo);
            go.m_activeSelf = source.m_activeSelf;
            go.layer = source.layer;
            if (source.m_transform is RectTransform)
                go.ReplaceTransformWithRect();
            m_map[source] = go;
            m_map[source.m_transform] = go.m_transform;
            m_pairs.Add(new KeyValuePair<Component, Component>(source.m_transform, go.m_transform));
            if (parentClone != null)
            {
                Engine.ForgetRoot(go);
                go.m_transform.m_parent = parentClone.m_transform;
                parentClone.m_transform.m_children.Add(go.m_transform);
            }
            for (int i = 1; i < source.m_components.Count; i++)
            {
                Component sc = source.m_components[i];
                var dc = (Component)Activator.CreateInstance(sc.GetType(), true);
                Engine.Attach(go, dc);
                m_map[sc] = dc;
                m_pairs.Add(new KeyValuePair<Component, Component>(sc, dc));
            }
            foreach (Transform child in source.m_transform.m_children.ToArray())
                CloneTree(child.m_gameObject, go);
            return go;
        }

        void CopyComponent(Component source, Component clone)
        {
            if (source is Behaviour sb)
                ((Behaviour)clone).m_enabled = sb.m_enabled;
            clone.CopyFrom(source, this);
            CopySerializedFields(source, clone, this);
        }

        // Copies the fields Unity serializes (public or [SerializeField], not [NonSerialized],
        // static or readonly), declared by user types below the engine's own classes.
        internal static void CopySerializedFields(object source, object target, Cloner cloner)
        {
            cloner.CopyFields(source.GetType(), source, target, 0);
        }

        void CopyFields(Type type, object source, object target, int depth)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
            for (Type t = type; t != null && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
            {
                if ((t.Assembly == s_engine && typeof(Object).IsAssignableFrom(t)) || IsSystem(t))
                    break;
                foreach (FieldInfo f in t.GetFields(flags))
                {
                    if (f.IsInitOnly || f.IsLiteral || f.IsNotSerialized)
                        continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), false))
                        continue;
                    if (TryCopy(f.FieldType, f.GetValue(source), depth, out object value))
                        f.SetValue(target, value);
                }
            }
        }

        bool TryCopy(Type type, object value, int depth, out object result)
        {
            result = null;
            if (depth > MaxDepth)
                return false;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string))
            {
                result = value;
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type))
            {
                result = Remap((Object)value);
                return true;
            }
            if (type.IsArray)
            {
                Type element = type.GetElementType();
                if (type.GetArrayRank() != 1 || !IsSerializableElement(element))
                    return false;
                // A null array stays null in the copy here, whereas Unity's serializer gives the
                // copy an empty array.
                if (value == null)
                    return true;
                var source = (Array)value;
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    if (TryCopy(element, source.GetValue(i), depth + 1, out object item))
                        copy.SetValue(item, i);
                }
                result = copy;
                return true;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                Type element = type.GetGenericArguments()[0];
                if (!IsSerializableElement(element))
                    return false;
                // A null list stays null in the copy here, whereas Unity's serializer gives the
                // copy an empty list.
                if (value == null)
                    return true;
                var copy = (IList)Activator.CreateInstance(type);
                foreach (object entry in (IList)value)
                    copy.Add(TryCopy(element, entry, depth + 1, out object item) ? item : Default(element));
                result = copy;
                return true;
            }
            if (type.IsValueType)
            {
                if (type.Assembly == s_engine)
                {
                    result = value;
                    return true;
                }
                if (!IsSerializableUserType(type))
                    return false;
                object boxed = Activator.CreateInstance(type);
                CopyFields(type, value, boxed, depth + 1);
                result = boxed;
                return true;
            }
            if (IsSerializableUserType(type) && !type.IsAbstract && !typeof(Delegate).IsAssignableFrom(type))
            {
                // A null field of a serializable class stays null in the copy here, whereas
                // Unity's serializer has no null for custom classes and gives the copy a new
                // default instance.
                if (value == null)
                    return true;
                object instance = CreatePlain(type);
                CopyFields(type, value, instance, depth + 1);
                result = instance;
                return true;
            }
            return false;
        }

        static object Default(Type t) => t.IsValueType ? Activator.CreateInstance(t) : null;

        static object CreatePlain(Type type)
        {
            ConstructorInfo ctor = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(type);
        }

        static bool IsSerializableElement(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
                return true;
            if (t.IsArray || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)))
                return false;
            if (t.IsValueType && t.Assembly == s_engine)
                return true;
            return IsSerializableUserType(t) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t);
        }

        static bool IsSerializableUserType(Type t)
        {
            return (t.Attributes & TypeAttributes.Serializable) != 0 && !IsSystem(t) && !typeof(Object).IsAssignableFrom(t) && !t.IsInterface;
        }

        static bool IsSystem(Type t)
        {
            string assembly = t.Assembly.GetName().Name ?? "";
            return t.Assembly == typeof(object).Assembly || assembly.StartsWith("System", StringComparison.Ordinal)
                || assembly.StartsWith("Microsoft", StringComparison.Ordinal) || assembly == "netstandard" || assembly == "mscorlib";
        }
    }
}
