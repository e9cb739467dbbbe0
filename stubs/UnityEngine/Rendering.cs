// Stand-in for Unity: renderers, materials, meshes, textures and text meshes; nothing is drawn, the values are kept.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum TextureFormat
    {
        RGB24 = 3,
        RGBA32 = 4
    }

    public enum TextureWrapMode
    {
        Repeat = 0
    }

    public class Shader : Object
    {
        /// <summary>A shader by name (every name is known here; nothing is compiled).</summary>
        public static Shader Find(string name)
        {
            // Every name gives a new Shader here, unlike Unity, where Shader.Find returns null for
            // a shader it cannot find.
            Shader shader = new Shader();
            shader.name = name;
            return shader;
        }
    }

    /// <summary>Named colours, floats and textures, as a shader would read them.</summary>
    public class Material : Object
    {
        private Dictionary<string, Color> m_Colors = new Dictionary<string, Color>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();

        public Material(Shader shader)
        {
            this.shader = shader;
            name = shader != null ? shader.name : string.Empty;
            m_Colors["_Color"] = Color.white;
        }

        /// <summary>A copy of source with its own property values.</summary>
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            m_Colors = new Dictionary<string, Color>(source.m_Colors);
            m_Floats = new Dictionary<string, float>(source.m_Floats);
            m_Textures = new Dictionary<string, Texture>(source.m_Textures);
        }

        public Shader shader { get; set; }
        public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
        public Texture mainTexture { get { return GetTexture("_MainTex"); } set { SetTexture("_MainTex", value); } }

        public Color GetColor(string propertyName)
        {
            Color value;
            return m_Colors.TryGetValue(propertyName, out value) ? value : new Color(0f, 0f, 0f, 0f);
        }

        public void SetColor(string propertyName, Color color)
        {
            m_Colors[propertyName] = color;
        }

        public float GetFloat(string propertyName)
        {
            float value;
            return m_Floats.TryGetValue(propertyName, out value) ? value : 0f;
        }

        public void SetFloat(string propertyName, float value)
        {
            m_Floats[propertyName] = value;
        }

        public Texture GetTexture(string propertyName)
        {
            Texture value;
            return m_Textures.TryGetValue(propertyName, out value) ? value : null;
        }

        public void SetTexture(string propertyName, Texture texture)
        {
            m_Textures[propertyName] = texture;
        }
    }

    public class Renderer : Component
    {
        private bool m_Enabled = true;
        private Material m_SharedMaterial = new Material(Shader.Find("Diffuse"));
        private bool m_OwnsMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        /// <summary>This renderer's own material: the first read copies the shared one, as in Unity.</summary>
        public Material material
        {
            get
            {
                if (!m_OwnsMaterial && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_SharedMaterial.name += " (Instance)";
                    m_OwnsMaterial = true;
                }
                return m_SharedMaterial;
            }
            set
            {
                m_SharedMaterial = value;
                m_OwnsMaterial = false;
            }
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            m_OwnsMaterial = false;
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class TrailRenderer : Renderer
    {
        /// <summary>How long, in seconds, the trail lasts behind the object.</summary>
        public float time = 5f;
    }

    public class Mesh : Object
    {
        private Vector3[] m_Vertices = new Vector3[0];
        private Vector3[] m_Normals = new Vector3[0];
        private int[] m_Triangles = new int[0];

        /// <summary>A copy of the vertices; setting stores a copy.</summary>
        public Vector3[] vertices { get { return (Vector3[])m_Vertices.Clone(); } set { m_Vertices = (Vector3[])value.Clone(); } }
        public Vector3[] normals { get { return (Vector3[])m_Normals.Clone(); } set { m_Normals = (Vector3[])value.Clone(); } }
        public int[] triangles { get { return (int[])m_Triangles.Clone(); } set { m_Triangles = (int[])value.Clone(); } }
        public Bounds bounds { get; set; }

        /// <summary>Each vertex normal is the normalized sum of the normals of the triangles around it.</summary>
        public void RecalculateNormals()
        {
            Vector3[] result = new Vector3[m_Vertices.Length];
            for (int i = 0; i + 2 < m_Triangles.Length; i += 3)
            {
                int a = m_Triangles[i];
                int b = m_Triangles[i + 1];
                int c = m_Triangles[i + 2];
                Vector3 n = Vector3.Cross(m_Vertices[b] - m_Vertices[a], m_Vertices[c] - m_Vertices[a]);
                result[a] += n;
                result[b] += n;
                result[c] += n;
            }
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = result[i].normalized;
            }
            m_Normals = result;
        }

        /// <summary>The bounds become the smallest box around the vertices.</summary>
        public void RecalculateBounds()
        {
            if (m_Vertices.Length == 0)
            {
                bounds = new Bounds(Vector3.zero, Vector3.zero);
                return;
            }
            Bounds b = new Bounds(m_Vertices[0], Vector3.zero);
            foreach (Vector3 v in m_Vertices)
            {
                b.Encapsulate(v);
            }
            bounds = b;
        }
    }

    public class MeshFilter : Component
    {
        private Mesh m_Mesh;
        private bool m_OwnsMesh;

        /// <summary>The mesh as assigned, possibly shared.</summary>
        public Mesh sharedMesh
        {
            get { return m_Mesh; }
            set
            {
                m_Mesh = value;
                m_OwnsMesh = false;
            }
        }

        /// <summary>This filter's own mesh: the first read copies the shared one (or makes an empty one).</summary>
        public Mesh mesh
        {
            get
            {
                if (!m_OwnsMesh)
                {
                    Mesh copy = new Mesh();
                    if (m_Mesh != null)
                    {
                        copy.name = m_Mesh.name + " Instance";
                        copy.vertices = m_Mesh.vertices;
                        copy.normals = m_Mesh.normals;
                        copy.triangles = m_Mesh.triangles;
                        copy.bounds = m_Mesh.bounds;
                    }
                    m_Mesh = copy;
                    m_OwnsMesh = true;
                }
                return m_Mesh;
            }
            set { sharedMesh = value; }
        }

        internal override void AfterClone()
        {
            base.AfterClone();
            m_OwnsMesh = false;
        }
    }

    /// <summary>
    /// No fields here, unlike Unity's CombineInstance, which carries a mesh, a sub-mesh index and a
    /// transform matrix.
    /// </summary>
    public struct CombineInstance
    {
    }

    public class Texture : Object
    {
        private static int s_NextTextureId = 1;
        private readonly int m_TextureId = s_NextTextureId++;

        public virtual int width { get { return 0; } }
        public virtual int height { get { return 0; } }
        public TextureWrapMode wrapMode { get; set; }

        /// <summary>A number that identifies this texture (no graphics device here).</summary>
        public int GetNativeTextureID()
        {
            return m_TextureId;
        }
    }

    public class Texture2D : Texture
    {
        private readonly Color[] m_Pixels;
        private readonly int m_Width;
        private readonly int m_Height;

        public Texture2D(int width, int height, TextureFormat format, bool mipmap)
        {
            m_Width = width;
            m_Height = height;
            this.format = format;
            // The mipmap argument is ignored and only the top level's pixels are kept, where Unity
            // would also allocate a mip chain for it.
            m_Pixels = new Color[width * height];
        }

        public override int width { get { return m_Width; } }
        public override int height { get { return m_Height; } }
        public TextureFormat format { get; private set; }

        public void SetPixel(int x, int y, Color color)
        {
            // Coordinates outside the texture are dropped here, whereas Unity clamps or repeats
            // them according to the texture's wrapMode.
            if (x >= 0 && x < m_Width && y >= 0 && y < m_Height)
            {
                m_Pixels[y * m_Width + x] = color;
            }
        }

        /// <summary>Uploads the pixels to the graphics card in Unity; here they are already in place.</summary>
        public void Apply()
        {
        }
    }

    public class TextMesh : Component
    {
        public string text = string.Empty;
        public Color color = Color.white;
    }
}
