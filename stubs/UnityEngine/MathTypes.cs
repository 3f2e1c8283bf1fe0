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

        public Color(float r, float g, float b) : this(r, g, b, 1f)
        {
        }

        public static Color white => new Color(1f, 1f, 1f, 1f);
        public static Color black => new Color(0f, 0f, 0f, 1f);
        public static Color red => new Color(1f, 0f, 0f, 1f);
        public static Color green => new Color(0f, 1f, 0f, 1f);
        public static Color blue => new Color(0f, 0f, 1f, 1f);
        public static Color yellow => new Color(1f, 0.92156863f, 0.015686275f, 1f);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
        public static Color clear => new Color(0f, 0f, 0f, 0f);

        public static Color Lerp(Color a, Color b, float t)
        {
            t = Mathf.Clamp01(t);
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        public static Color operator +(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        public static Color operator -(Color a, Color b) => new Color(a.r - b.r, a.g - b.g, a.b - b.b, a.a - b.a);
        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
        public static Color operator *(Color a, float f) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        public static Color operator *(float f, Color a) => new Color(a.r * f, a.g * f, a.b * f, a.a * f);
        public static Color operator /(Color a, float f) => new Color(a.r / f, a.g / f, a.b / f, a.a / f);

        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 9.99999944E-11f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);

        public bool Equals(Color other) => r.Equals(other.r) && g.Equals(other.g) && b.Equals(other.b) && a.Equals(other.a);
        public override bool Equals(object other) => other is Color c && Equals(c);
        public override int GetHashCode() => r.GetHashCode() ^ (g.GetHashCode() << 2) ^ (b.GetHashCode() >> 2) ^ (a.GetHashCode() >> 1);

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

        public void Encapsulate(Bounds bounds)
        {
            Encapsulate(bounds.min);
            Encapsulate(bounds.max);
        }

        public bool Contains(Vector3 point)
        {
            Vector3 lo = min, hi = max;
            return point.x >= lo.x && point.x <= hi.x && point.y >= lo.y && point.y <= hi.y && point.z >= lo.z && point.z <= hi.z;
        }

        public bool IntersectRay(Ray ray) => IntersectRay(ray, out _);

        public bool IntersectRay(Ray ray, out float distance)
        {
            bool hit = Slab(ray.origin, ray.direction, out float tmin, out _);
            distance = hit ? Math.Max(tmin, 0f) : 0f;
            return hit;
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

        public override string ToString()
        {
            return "Center: " + m_center + ", Extents: " + m_extents;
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

        public override string ToString() => "Origin: " + m_origin + ", Dir: " + m_direction;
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

        public float xMin => x;
        public float yMin => y;
        public float xMax => x + width;
        public float yMax => y + height;
        public Vector2 center => new Vector2(x + width / 2f, y + height / 2f);
        public Vector2 size => new Vector2(width, height);

        public bool Contains(Vector2 point)
        {
            return point.x >= xMin && point.x < xMax && point.y >= yMin && point.y < yMax;
        }

        public override string ToString()
        {
            return string.Format(CultureInfo.InvariantCulture, "(x:{0:F2}, y:{1:F2}, width:{2:F2}, height:{3:F2})", x, y, width, height);
        }
    }

    public struct LayerMask
    {
        // Built-in layers; other names get the next free user layer (8 and up) on first use.
        static readonly string[] s_names = CreateNames();

        int m_Mask;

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

        public int value { get => m_Mask; set => m_Mask = value; }

        public static implicit operator int(LayerMask mask) => mask.m_Mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };

        public static string LayerToName(int layer)
        {
            lock (s_names)
            {
                return layer >= 0 && layer < 32 ? s_names[layer] ?? "" : "";
            }
        }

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
