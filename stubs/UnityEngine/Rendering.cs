// Stands in for the Unity engine: Renderer, MeshRenderer, Material, Shader, Texture, Texture2D and Sprite (nothing is drawn).
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        [SerializeField] bool m_Enabled = true;
        [SerializeField] Material m_SharedMaterial;
        bool m_OwnMaterial;

        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }

        public Material sharedMaterial
        {
            get { return m_SharedMaterial; }
            set { m_SharedMaterial = value; m_OwnMaterial = false; }
        }

        // The first read gives this renderer its own copy of the shared material, as Unity does.
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_SharedMaterial != null)
                {
                    m_SharedMaterial = new Material(m_SharedMaterial);
                    m_SharedMaterial.name += " (Instance)";
                    m_OwnMaterial = true;
                }
                return m_SharedMaterial;
            }
            set { m_SharedMaterial = value; m_OwnMaterial = true; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        public Material(Shader shader)
        {
            this.shader = shader;
            mainTextureScale = new Vector2(1f, 1f);
        }

        public Material(Material source)
        {
            name = source.name;
            shader = source.shader;
            mainTexture = source.mainTexture;
            mainTextureScale = source.mainTextureScale;
        }

        public Shader shader { get; set; }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureScale { get; set; }
    }

    public class Shader : Object
    {
        internal static readonly Dictionary<string, float> s_GlobalFloats = new Dictionary<string, float>();

        public static void SetGlobalFloat(string name, float value) { s_GlobalFloats[name] = value; }
    }

    public class Texture : Object
    {
        internal int m_Width;
        internal int m_Height;

        public int width { get { return m_Width; } }

        public int height { get { return m_Height; } }
    }

    public class Texture2D : Texture
    {
        /// <summary>
        /// Only the size is kept, with no pixel storage, where Unity allocates pixel data for a new
        /// texture.
        /// </summary>
        public Texture2D(int width, int height)
        {
            m_Width = width;
            m_Height = height;
        }
    }

    public class Sprite : Object
    {
        Sprite() { }

        public Texture2D texture { get; private set; }

        public Rect rect { get; private set; }

        /// <summary>
        /// The pivot argument is ignored and not kept, unlike Unity, whose sprite keeps it and
        /// gives it back through its pivot property.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture, rect = rect };
        }
    }
}
