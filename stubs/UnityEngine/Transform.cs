// Stand-in for the Unity engine (UnityEngine): Transform, RectTransform and RectTransformUtility.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        internal Vector3 m_localPosition;
        internal Quaternion m_localRotation = Quaternion.identity;
        internal Vector3 m_localScale = Vector3.one;
        internal Transform m_parent;
        internal readonly List<Transform> m_children = new List<Transform>();

        internal Transform()
        {
        }

        public Vector3 localPosition
        {
            get => m_localPosition;
            set => m_localPosition = value;
        }

        public Quaternion localRotation
        {
            get => m_localRotation;
            set => m_localRotation = Quaternion.Normalize(value);
        }

        public Vector3 localScale
        {
            get => m_localScale;
            set => m_localScale = value;
        }

        public Vector3 position
        {
            get => m_parent == null ? m_localPosition : m_parent.LocalToWorld.MultiplyPoint(m_localPosition);
            set => m_localPosition = m_parent == null ? value : m_parent.LocalToWorld.Inverse().MultiplyPoint(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? m_localRotation : Quaternion.Normalize(m_parent.rotation * m_localRotation);
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            get => rotation.eulerAngles;
            set => rotation = Quaternion.Euler(value);
        }

        // World scale seen along the object's own axes (exact when no skew is involved).
        public Vector3 lossyScale
        {
            get
            {
                Affine m = LocalToWorld;
                Quaternion inv = Quaternion.Inverse(rotation);
                return new Vector3(
                    (inv * m.MultiplyVector(Vector3.right)).x,
                    (inv * m.MultiplyVector(Vector3.up)).y,
                    (inv * m.MultiplyVector(Vector3.forward)).z);
            }
        }

        public Transform parent
        {
            get => m_parent;
            set => SetParent(value, true);
        }

        public Transform root
        {
            get
            {
                Transform t = this;
                while (t.m_parent != null)
                    t = t.m_parent;
                return t;
            }
        }

        public int childCount => m_children.Count;

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 up => rotation * Vector3.up;

        internal Affine LocalToWorld
        {
            get
            {
                Affine local = Affine.TRS(m_localPosition, m_localRotation, m_localScale);
                return m_parent == null ? local : m_parent.LocalToWorld * local;
            }
        }

        public Transform GetChild(int index)
        {
            if (index < 0 || index >= m_children.Count)
                throw new ArgumentOutOfRangeException(nameof(index), "Transform child out of bounds");
            return m_children[index];
        }

        public void SetAsLastSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Add(this);
            }
            else
            {
                Engine.MoveRoot(m_gameObject, true);
            }
        }

        public void SetAsFirstSibling()
        {
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
                m_parent.m_children.Insert(0, this);
            }
            else
            {
                Engine.MoveRoot(m_gameObject, false);
            }
        }

        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if (parent is object && parent.m_destroyed)
                parent = null;
            if (ReferenceEquals(parent, m_parent))
                return;
            if (parent != null && parent.IsChildOf(this))
            {
                Debug.LogError("Cannot set the parent of '" + name + "' to itself or one of its children.");
                return;
            }
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Vector3 worldScale = lossyScale;
            SceneData scene = m_gameObject.RootScene;
            if (m_parent != null)
            {
                m_parent.m_children.Remove(this);
            }
            else
            {
                Engine.ForgetRoot(m_gameObject);
            }
            m_parent = parent;
            if (parent != null)
            {
                parent.m_children.Add(this);
            }
            else
            {
                m_gameObject.m_scene = scene;
                Engine.AddRoot(m_gameObject);
            }
            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                if (parent != null)
                {
                    Vector3 ps = parent.lossyScale;
                    m_localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
                }
                else
                {
                    m_localScale = worldScale;
                }
            }
            Engine.RefreshHierarchy(m_gameObject);
        }

        static float Div(float a, float b) => Math.Abs(b) < 1e-12f ? a : a / b;

        public bool IsChildOf(Transform parent)
        {
            for (Transform t = this; t != null; t = t.m_parent)
            {
                if (ReferenceEquals(t, parent))
                    return true;
            }
            return false;
        }

        public Vector3 TransformPoint(Vector3 position) => LocalToWorld.MultiplyPoint(position);
        public Vector3 InverseTransformPoint(Vector3 position) => LocalToWorld.Inverse().MultiplyPoint(position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 dir = worldPosition - position;
            if (dir.sqrMagnitude > 1e-12f)
                rotation = Quaternion.LookRotation(dir, Vector3.up);
        }

        public IEnumerator GetEnumerator()
        {
            // Walks a copy of the children, so reparenting them inside a foreach neither skips nor
            // repeats any. Unity's enumerator instead reads the live child list by index.
            return new List<Transform>(m_children).GetEnumerator();
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            var t = (Transform)source;
            m_localPosition = t.m_localPosition;
            m_localRotation = t.m_localRotation;
            m_localScale = t.m_localScale;
        }
    }

    /// <summary>
    /// Adds nothing to Transform here, with no anchors, pivot, size or rect as Unity's
    /// RectTransform has, so only position, rotation and scale enter any computation.
    /// </summary>
    public class RectTransform : Transform
    {
        internal RectTransform()
        {
        }
    }

    public static class RectTransformUtility
    {
        // With no camera the UI world space is screen pixels.
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            localPoint = Vector2.zero;
            Vector3 world = screenPoint;
            if (cam != null)
            {
                Ray ray = cam.ScreenPointToRay(screenPoint);
                Vector3 normal = rect.forward;
                float denom = Vector3.Dot(normal, ray.direction);
                if (Math.Abs(denom) < 1e-6f)
                    return false;
                float t = Vector3.Dot(rect.position - ray.origin, normal) / denom;
                world = ray.GetPoint(t);
            }
            Vector3 local = rect.InverseTransformPoint(world);
            localPoint = new Vector2(local.x, local.y);
            return true;
        }
    }

    // 3x3 linear part plus translation: the affine maps of the transform hierarchy.
    internal struct Affine
    {
        public float m00, m01, m02, m10, m11, m12, m20, m21, m22;
        public Vector3 t;

        public static Affine TRS(Vector3 pos, Quaternion q, Vector3 s)
        {
            float x = q.x, y = q.y, z = q.z, w = q.w;
            var a = new Affine
            {
                m00 = (1f - 2f * (y * y + z * z)) * s.x,
                m01 = 2f * (x * y - w * z) * s.y,
                m02 = 2f * (x * z + w * y) * s.z,
                m10 = 2f * (x * y + w * z) * s.x,
                m11 = (1f - 2f * (x * x + z * z)) * s.y,
                m12 = 2f * (y * z - w * x) * s.z,
                m20 = 2f * (x * z - w * y) * s.x,
                m21 = 2f * (y * z + w * x) * s.y,
                m22 = (1f - 2f * (x * x + y * y)) * s.z,
                t = pos
            };
            return a;
        }

        public Vector3 MultiplyVector(Vector3 v)
        {
            return new Vector3(m00 * v.x + m01 * v.y + m02 * v.z, m10 * v.x + m11 * v.y + m12 * v.z, m20 * v.x + m21 * v.y + m22 * v.z);
        }

        public Vector3 MultiplyPoint(Vector3 p) => MultiplyVector(p) + t;

        public static Affine operator *(Affine a, Affine b)
        {
            return new Affine
            {
                m00 = a.m00 * b.m00 + a.m01 * b.m10 + a.m02 * b.m20,
                m01 = a.m00 * b.m01 + a.m01 * b.m11 + a.m02 * b.m21,
                m02 = a.m00 * b.m02 + a.m01 * b.m12 + a.m02 * b.m22,
                m10 = a.m10 * b.m00 + a.m11 * b.m10 + a.m12 * b.m20,
                m11 = a.m10 * b.m01 + a.m11 * b.m11 + a.m12 * b.m21,
                m12 = a.m10 * b.m02 + a.m11 * b.m12 + a.m12 * b.m22,
                m20 = a.m20 * b.m00 + a.m21 * b.m10 + a.m22 * b.m20,
                m21 = a.m20 * b.m01 + a.m21 * b.m11 + a.m22 * b.m21,
                m22 = a.m20 * b.m02 + a.m21 * b.m12 + a.m22 * b.m22,
                t = a.MultiplyPoint(b.t)
            };
        }

        public Affine Inverse()
        {
            double c00 = (double)m11 * m22 - (double)m12 * m21;
            double c01 = (double)m02 * m21 - (double)m01 * m22;
            double c02 = (double)m01 * m12 - (double)m02 * m11;
            double c10 = (double)m12 * m20 - (double)m10 * m22;
            double c11 = (double)m00 * m22 - (double)m02 * m20;
            double c12 = (double)m02 * m10 - (double)m00 * m12;
            double c20 = (double)m10 * m21 - (double)m11 * m20;
            double c21 = (double)m01 * m20 - (double)m00 * m21;
            double c22 = (double)m00 * m11 - (double)m01 * m10;
            double det = m00 * c00 + m01 * c10 + m02 * c20;
            double inv = Math.Abs(det) < 1e-30 ? 0.0 : 1.0 / det;
            var r = new Affine
            {
                m00 = (float)(c00 * inv), m01 = (float)(c01 * inv), m02 = (float)(c02 * inv),
                m10 = (float)(c10 * inv), m11 = (float)(c11 * inv), m12 = (float)(c12 * inv),
                m20 = (float)(c20 * inv), m21 = (float)(c21 * inv), m22 = (float)(c22 * inv)
            };
            r.t = -r.MultiplyVector(t);
            return r;
        }
    }
}
