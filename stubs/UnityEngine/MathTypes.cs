// Stand-in for the Unity engine (UnityEngine): Color, Bounds, Ray, Rect, LayerMask and Random.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public struct Color : IEquatable<Color>
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
        }
    }

    public struct Bounds
    {
        Vector3 m_center;
        Vector3 m_extents;

        public Bounds(Vector3 center, Vector3 size)
        {
            m_center = center;
            m_extents = size * 0.5f;
        }

        public Vector3 center { get => m_center; set => m_center = value; }
        public Vector3 size { get => m_extents * 2f; set => m_extents = value * 0.5f; }
        public Vector3 extents { get => m_extents; set => m_extents = value; }
        public Vector3 min { get => m_center - m_extents; set => SetMinMax(value, max); }
        public Vector3 max { get => m_center + m_extents; set => SetMinMax(min, value); }

        public void SetMinMax(Vector3 min, Vector3 max)
        {
            m_extents = (max - min) * 0.5f;
            m_center = min + m_extents;
        }

        public void Encapsulate(Vector3 point)
        {
            SetMinMax(Vector3.Min(min, point), Vector3.Max(max, point));
        }

        // Ray/box slab test. tmin is the entry distance (negative when the origin is inside);
        // axis tells which face was entered (0..2, -1 when inside).
        internal bool Slab(Vector3 origin, Vector3 dir, out float tmin, out int axis)
        {
            Vector3 lo = min, hi = max;
            tmin = float.NegativeInfinity;
            float tmax = float.PositiveInfinity;
            axis = -1;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i];
                if (Math.Abs(d) < 1e-12f)
                {
                    if (o < lo[i] || o > hi[i])
                        return false;
                    continue;
                }
                float t1 = (lo[i] - o) / d, t2 = (hi[i] - o) / d;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                if (t1 > tmin)
                {
                    tmin = t1;
                    axis = i;
                }
                if (t2 < tmax)
                    tmax = t2;
                if (tmin > tmax)
                    return false;
            }
            return tmax >= 0f;
        }
    }

    public struct Ray
    {
        Vector3 m_origin;
        Vector3 m_direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            m_origin = origin;
            m_direction = direction.normalized;
        }

        public Vector3 origin { get => m_origin; set => m_origin = value; }
        public Vector3 direction { get => m_direction; set => m_direction = value.normalized; }

        public Vector3 GetPoint(float distance) => m_origin + m_direction * distance;
    }

    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public struct LayerMask
    {
        // Built-in layers; other names get the next free user layer (8 and up) on first use.
        static readonly string[] s_names = CreateNames();

        static string[] CreateNames()
        {
            var names = new string[32];
            names[0] = "Default";
            names[1] = "TransparentFX";
            names[2] = "Ignore Raycast";
            names[4] = "Water";
            names[5] = "UI";
            return names;
        }

        /// <summary>
        /// Unlike Unity, where a name not defined in the project's layer settings gives -1, an
        /// unknown name here claims a free layer. -1 comes only for a null or empty name, or when
        /// layers 8 to 31 are all taken.
        /// </summary>
        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            lock (s_names)
            {
                int index = Array.IndexOf(s_names, layerName);
                if (index >= 0)
                    return index;
                for (int i = 8; i < 32; i++)
                {
                    if (s_names[i] == null)
                    {
                        s_names[i] = layerName;
                        return i;
                    }
                }
                return -1;
            }
        }

        public static int GetMask(params string[] layerNames)
        {
            if (layerNames == null)
                throw new ArgumentNullException(nameof(layerNames));
            int mask = 0;
            foreach (string n in layerNames)
            {
                int layer = NameToLayer(n);
                if (layer != -1)
                    mask |= 1 << layer;
            }
            return mask;
        }
    }

    public static class Random
    {
        const int DefaultSeed = 12345;
        /// <summary>
        /// The fixed seed makes every run give the same sequence until InitState is called, where
        /// Unity seeds its generator differently at each start.
        /// </summary>
        static System.Random s_random = new System.Random(DefaultSeed);

        public static void InitState(int seed)
        {
            s_random = new System.Random(seed);
        }

        // In [0, 1], both ends inclusive.
        public static float value => (float)(s_random.Next() / (double)(int.MaxValue - 1));

        // max exclusive; equal bounds give min.
        public static int Range(int min, int max)
        {
            if (min == max)
                return min;
            if (min < max)
                return (int)(min + s_random.NextInt64((long)max - min));
            return (int)(max + 1 + s_random.NextInt64((long)min - max));
        }

        // Both ends inclusive.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }
    }
}
