// Stand-in for the Unity engine (UnityEngine): rendering data holders (Mesh, MeshFilter, Renderer,
// Material, Shader, Texture2D, Sprite, Canvas), Camera projection and Screen. Nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Screen
    {
        /// <summary>
        /// Fixed at 1280 by 720 whatever the window, unlike Unity, which reports the real screen
        /// size. Camera projection and the default aspect rely on these values.
        /// </summary>
        public static int width => 1280;
        public static int height => 720;
    }

    public sealed class Mesh : Object
    {
        Vector3[] m_vertices = new Vector3[0];
        Color[] m_colors = new Color[0];
        int[] m_triangles = new int[0];
        Bounds m_bounds;

        public Mesh()
        {
        }

        public Vector3[] vertices
        {
            get => (Vector3[])m_vertices.Clone();
            set
            {
                m_vertices = value != null ? (Vector3[])value.Clone() : new Vector3[0];
                RecalculateBounds();
            }
        }

        public Color[] colors
        {
            get => (Color[])m_colors.Clone();
            set => m_colors = value != null ? (Color[])value.Clone() : new Color[0];
        }

        public int[] triangles
        {
            get => (int[])m_triangles.Clone();
            set => m_triangles = value != null ? (int[])value.Clone() : new int[0];
        }

        public Bounds bounds
        {
            get => m_bounds;
            set => m_bounds = value;
        }

        public void RecalculateBounds()
        {
            if (m_vertices.Length == 0)
            {
                m_bounds = default;
                return;
            }
            var b = new Bounds(m_vertices[0], Vector3.zero);
            foreach (Vector3 v in m_vertices)
                b.Encapsulate(v);
            m_bounds = b;
        }

        internal override Object CloneObject()
        {
            return new Mesh
            {
                m_vertices = (Vector3[])m_vertices.Clone(),
                m_colors = (Color[])m_colors.Clone(),
                m_triangles = (int[])m_triangles.Clone(),
                m_bounds = m_bounds
            };
        }
    }

    public sealed class MeshFilter : Component
    {
        Mesh m_mesh;

        public Mesh sharedMesh
        {
            get => m_mesh;
            set
            {
                m_mesh = value;
            }
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            m_mesh = cloner.Remap(((MeshFilter)source).m_mesh);
        }
    }

    public class Renderer : Component
    {
        Material[] m_materials = new Material[0];
        readonly HashSet<Material> m_instances = new HashSet<Material>(ReferenceEqualityComparer.Instance);

        public bool enabled { get; set; } = true;

        public Bounds bounds
        {
            get
            {
                MeshFilter filter = gameObject.GetComponent<MeshFilter>();
                if (filter == null || filter.sharedMesh == null)
                    return new Bounds(transform.position, Vector3.zero);
                return Collider.TransformBounds(transform, filter.sharedMesh.bounds);
            }
        }

        public Material sharedMaterial
        {
            get => m_materials.Length > 0 ? m_materials[0] : null;
            set
            {
                if (m_materials.Length == 0)
                    m_materials = new Material[1];
                m_materials[0] = value;
            }
        }

        // The array held by the renderer (not a copy).
        public Material[] sharedMaterials
        {
            // Writing into this array changes the renderer's materials. In Unity, each read
            // returns a new copy.
            get => m_materials;
            set => m_materials = value != null ? (Material[])value.Clone() : new Material[0];
        }

        public Material material
        {
            get
            {
                if (m_materials.Length == 0)
                    return null;
                Instance(0);
                return m_materials[0];
            }
            set => sharedMaterial = value;
        }

        public Material[] materials
        {
            get
            {
                for (int i = 0; i < m_materials.Length; i++)
                    Instance(i);
                return (Material[])m_materials.Clone();
            }
            set => sharedMaterials = value;
        }

        // Replaces slot i by a copy owned by this renderer, once.
        void Instance(int i)
        {
            Material shared = m_materials[i];
            if (shared == null || m_instances.Contains(shared))
                return;
            var copy = new Material(shared) { name = shared.name + " (Instance)" };
            m_instances.Add(copy);
            m_materials[i] = copy;
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            var s = (Renderer)source;
            enabled = s.enabled;
            m_materials = new Material[s.m_materials.Length];
            for (int i = 0; i < m_materials.Length; i++)
                m_materials[i] = cloner.Remap(s.m_materials[i]);
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, Shader> s_shaders = new Dictionary<string, Shader>();

        Shader()
        {
        }

        // One shared instance per name.
        public static Shader Find(string name)
        {
            // Any non-null name gets a shader, created on first use. Unity instead returns null
            // for a shader it cannot find.
            if (name == null)
                return null;
            lock (s_shaders)
            {
                if (!s_shaders.TryGetValue(name, out Shader shader))
                {
                    shader = new Shader { name = name };
                    s_shaders[name] = shader;
                }
                return shader;
            }
        }
    }

    public class Material : Object
    {
        Shader m_shader;
        readonly Dictionary<string, object> m_properties = new Dictionary<string, object>();

        public Material(Shader shader)
        {
            m_shader = shader;
        }

        public Material(Material source)
        {
            m_shader = source.m_shader;
            name = source.name;
            foreach (KeyValuePair<string, object> p in source.m_properties)
                m_properties[p.Key] = p.Value;
        }

        public Shader shader
        {
            get => m_shader;
            set => m_shader = value;
        }

        public void SetColor(string name, Color value) => m_properties[name] = value;
        public Color GetColor(string name) => m_properties.TryGetValue(name, out object v) && v is Color c ? c : Color.white;
        public void SetTexture(string name, Texture value) => m_properties[name] = value;
        public Texture GetTexture(string name) => m_properties.TryGetValue(name, out object v) ? v as Texture : null;

        internal override Object CloneObject() => new Material(this);
    }

    public class Texture : Object
    {
        internal int m_width;
        internal int m_height;

        public virtual int width
        {
            get => m_width;
            set => m_width = value;
        }

        public virtual int height
        {
            get => m_height;
            set => m_height = value;
        }
    }

    public sealed class Texture2D : Texture
    {
        Color[] m_pixels;

        public Texture2D(int width, int height)
        {
            if (width <= 0 || height <= 0)
                throw new ArgumentException("Texture dimensions must be positive.");
            m_width = width;
            m_height = height;
            m_pixels = new Color[width * height];
            for (int i = 0; i < m_pixels.Length; i++)
                m_pixels[i] = Color.white;
        }

        public override int width => m_width;
        public override int height => m_height;

        public void SetPixel(int x, int y, Color color)
        {
            if (x >= 0 && y >= 0 && x < m_width && y < m_height)
                m_pixels[y * m_width + x] = color;
        }

        // Uploading to a GPU has no counterpart here; the pixels are already in place.
        public void Apply()
        {
        }

        internal override Object CloneObject()
        {
            var copy = new Texture2D(m_width, m_height);
            Array.Copy(m_pixels, copy.m_pixels, m_pixels.Length);
            return copy;
        }
    }

    public sealed class Sprite : Object
    {
        Sprite()
        {
        }

        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect, pivot = pivot };
        }
    }

    [RequireComponent(typeof(RectTransform))]
    public sealed class Canvas : Behaviour
    {
    }

    public sealed class Camera : Behaviour
    {
        float? m_aspect;

        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;

        public float aspect
        {
            get => m_aspect ?? (float)Screen.width / Screen.height;
            set => m_aspect = value;
        }

        float TanHalf => (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        // Camera space: looking along +Z with +Y up; screen origin bottom-left, z = depth.
        Vector3 ScreenToView(Vector3 p, float depth)
        {
            float nx = p.x / Screen.width * 2f - 1f;
            float ny = p.y / Screen.height * 2f - 1f;
            return new Vector3(nx * TanHalf * aspect * depth, ny * TanHalf * depth, depth);
        }

        public Ray ScreenPointToRay(Vector3 position)
        {
            Transform t = transform;
            Vector3 near = ScreenToView(position, nearClipPlane);
            Vector3 origin = t.position + t.rotation * near;
            return new Ray(origin, t.rotation * near);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Transform t = transform;
            Vector3 v = Quaternion.Inverse(t.rotation) * (position - t.position);
            if (Math.Abs(v.z) < 1e-12f)
                return new Vector3(Screen.width * 0.5f, Screen.height * 0.5f, 0f);
            float nx = v.x / (v.z * TanHalf * aspect);
            float ny = v.y / (v.z * TanHalf);
            return new Vector3((nx + 1f) * 0.5f * Screen.width, (ny + 1f) * 0.5f * Screen.height, v.z);
        }

        internal override void CopyFrom(Component source, Cloner cloner)
        {
            var s = (Camera)source;
            fieldOfView = s.fieldOfView;
            nearClipPlane = s.nearClipPlane;
            m_aspect = s.m_aspect;
        }
    }
}
