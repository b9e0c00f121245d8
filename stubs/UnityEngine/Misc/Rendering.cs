// Stand-in for the Unity engine, not Unity's code: renderers, materials, shaders, meshes, sprites, textures and lights, which only hold values.
namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] m_Materials = new Material[0];

        public bool enabled { get; set; } = true;

        // As in Unity, reading materials gives this renderer its own copies of materials it shares
        // (with other renderers, or with the original it was instantiated from).
        public Material[] materials
        {
            get
            {
                Material[] own = new Material[m_Materials.Length];
                for (int i = 0; i < own.Length; i++)
                {
                    Material material = m_Materials[i];
                    own[i] = material == null || material.owner == this ? material : new Material(material) { owner = this };
                }
                m_Materials = own;
                return (Material[])own.Clone();
            }
            set { m_Materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return m_Materials.Length == 0 ? null : materials[0]; }
            set
            {
                Material[] own = m_Materials.Length == 0 ? new Material[1] : (Material[])m_Materials.Clone();
                own[0] = value;
                m_Materials = own;
            }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Material : Object
    {
        internal Renderer owner;

        public Color color { get; set; } = Color.white;
        public Shader shader { get; set; }
        public Texture mainTexture { get; set; }

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            name = source.name;
            color = source.color;
            shader = source.shader;
            mainTexture = source.mainTexture;
        }
    }

    public class Shader : Object
    {
        private Shader()
        {
        }

        // Every name is a known shader here.
        public static Shader Find(string name)
        {
            return new Shader { name = name };
        }
    }

    public class Mesh : Object
    {
        public Bounds bounds { get; set; }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
        public int width { get; private set; }
        public int height { get; private set; }

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object
    {
        // stand-in: Unity makes sprites from asset files; the host makes named placeholders.
        public Sprite()
        {
        }
    }

    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }
}
