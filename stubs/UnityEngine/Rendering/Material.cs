// Stand-in for UnityEngine.Material, Shader, Renderer, MeshRenderer, Mesh and MeshFilter (engine not present): they hold what they are given; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>A shader, known by name only.</summary>
    public sealed class Shader : Object
    {
        private Shader()
        {
        }

        /// <summary>A shader with that name.</summary>
        public static Shader Find(string name)
        {
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>A shader with its property values (colours, floats, textures and their offsets and scales).</summary>
    public class Material : Object
    {
        private const string MainTex = "_MainTex";

        // Property ids are handed out in order of first use; "_MainTex" is registered first, so id 0 is the main texture.
        private static readonly Dictionary<string, int> s_ids = new Dictionary<string, int> { { MainTex, 0 }, { "_Color", 1 } };

        private readonly Dictionary<int, Color> m_colors;
        private readonly Dictionary<int, float> m_floats;
        private readonly Dictionary<int, Texture> m_textures;
        private readonly Dictionary<int, Vector2> m_offsets;
        private readonly Dictionary<int, Vector2> m_scales;

        /// <summary>A material of the shader, with default values (white colour, no texture).</summary>
        public Material(Shader shader)
        {
            this.shader = shader;
            m_colors = new Dictionary<int, Color>();
            m_floats = new Dictionary<int, float>();
            m_textures = new Dictionary<int, Texture>();
            m_offsets = new Dictionary<int, Vector2>();
            m_scales = new Dictionary<int, Vector2>();
        }

        /// <summary>A copy of another material (same shader and values).</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_colors = new Dictionary<int, Color>(source.m_colors);
            m_floats = new Dictionary<int, float>(source.m_floats);
            m_textures = new Dictionary<int, Texture>(source.m_textures);
            m_offsets = new Dictionary<int, Vector2>(source.m_offsets);
            m_scales = new Dictionary<int, Vector2>(source.m_scales);
        }

        /// <summary>The shader.</summary>
        public Shader shader { get; set; }

        /// <summary>The "_Color" property (white when unset).</summary>
        public Color color
        {
            get
            {
                Color c;
                return m_colors.TryGetValue(Id("_Color"), out c) ? c : Color.white;
            }
            set { m_colors[Id("_Color")] = value; }
        }

        /// <summary>The "_MainTex" texture.</summary>
        public Texture mainTexture
        {
            get
            {
                Texture t;
                return m_textures.TryGetValue(Id(MainTex), out t) ? t : null;
            }
            set { m_textures[Id(MainTex)] = value; }
        }

        /// <summary>The main texture's UV offset.</summary>
        public Vector2 mainTextureOffset
        {
            get
            {
                Vector2 v;
                return m_offsets.TryGetValue(Id(MainTex), out v) ? v : Vector2.zero;
            }
            set { m_offsets[Id(MainTex)] = value; }
        }

        /// <summary>The main texture's UV scale.</summary>
        public Vector2 mainTextureScale
        {
            get
            {
                Vector2 v;
                return m_scales.TryGetValue(Id(MainTex), out v) ? v : Vector2.one;
            }
            set { m_scales[Id(MainTex)] = value; }
        }

        /// <summary>Sets a texture property by id.</summary>
        public void SetTexture(int nameID, Texture texture)
        {
            m_textures[nameID] = texture;
        }

        /// <summary>Sets a float property.</summary>
        public void SetFloat(string propertyName, float value)
        {
            m_floats[Id(propertyName)] = value;
        }

        /// <summary>A float property (0 when unset).</summary>
        public float GetFloat(string propertyName)
        {
            float f;
            return m_floats.TryGetValue(Id(propertyName), out f) ? f : 0f;
        }

        /// <summary>Sets a texture property's UV offset.</summary>
        public void SetTextureOffset(string propertyName, Vector2 offset)
        {
            m_offsets[Id(propertyName)] = offset;
        }

        private static int Id(string propertyName)
        {
            lock (s_ids)
            {
                int id;
                if (!s_ids.TryGetValue(propertyName, out id))
                {
                    id = s_ids.Count;
                    s_ids[propertyName] = id;
                }
                return id;
            }
        }
    }

    /// <summary>Base of renderers: an enabled flag and a material.</summary>
    public class Renderer : Component
    {
        private Material m_sharedMaterial;
        private bool m_instanced;

        /// <summary>Whether the object is drawn.</summary>
        public bool enabled { get; set; } = true;

        /// <summary>The material as assigned, shared with other renderers.</summary>
        public Material sharedMaterial
        {
            get { return m_sharedMaterial; }
            set
            {
                m_sharedMaterial = value;
                m_instanced = false;
            }
        }

        /// <summary>This renderer's own material: the first read replaces the shared one with a copy (a new material when there is none).</summary>
        public Material material
        {
            get
            {
                if (!m_instanced)
                {
                    Material copy = m_sharedMaterial != null ? new Material(m_sharedMaterial) : new Material((Shader)null);
                    copy.name = (m_sharedMaterial != null ? m_sharedMaterial.name : "Default-Material") + " (Instance)";
                    m_sharedMaterial = copy;
                    m_instanced = true;
                }
                return m_sharedMaterial;
            }
            set { sharedMaterial = value; }
        }
    }

    /// <summary>Draws a mesh (nothing is drawn here).</summary>
    public class MeshRenderer : Renderer
    {
    }

    /// <summary>Vertex data.</summary>
    public sealed class Mesh : Object
    {
        /// <summary>Vertex positions.</summary>
        public Vector3[] vertices { get; set; } = new Vector3[0];

        /// <summary>Vertex colours (one a vertex, or none).</summary>
        public Color[] colors { get; set; } = new Color[0];
    }

    /// <summary>Holds the mesh a MeshRenderer draws.</summary>
    public class MeshFilter : Component
    {
        private Mesh m_sharedMesh;
        private bool m_instanced;

        /// <summary>The mesh as assigned, shared with other filters.</summary>
        public Mesh sharedMesh
        {
            get { return m_sharedMesh; }
            set
            {
                m_sharedMesh = value;
                m_instanced = false;
            }
        }

        /// <summary>This filter's own mesh: the first read replaces the shared one with a copy (null when there is none).</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_instanced && m_sharedMesh != null)
                {
                    Mesh copy = new Mesh();
                    copy.name = m_sharedMesh.name + " Instance";
                    copy.vertices = (Vector3[])m_sharedMesh.vertices.Clone();
                    copy.colors = (Color[])m_sharedMesh.colors.Clone();
                    m_sharedMesh = copy;
                    m_instanced = true;
                }
                return m_sharedMesh;
            }
            set { sharedMesh = value; }
        }
    }
}
