// Stand-in for the Unity engine (UnityEngine): lights, renderers, materials, meshes, textures and sprites hold plain values; nothing is drawn.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = Color.white;
    }

    public class Mesh : Object
    {
    }

    public class Material : Object
    {
        internal Material()
        {
        }

        /// <summary>
        /// SetTexture and SetTextureOffset discard their arguments here. In Unity the material
        /// keeps them and later reads return them.
        /// </summary>
        public void SetTexture(string name, Texture value)
        {
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
        }
    }

    public class Renderer : Component
    {
        Material assigned;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return assigned ?? (assigned = new Material()); }
            set { assigned = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }

    public class TrailRenderer : Renderer
    {
        public float time { get; set; } = 5f;
    }

    public class Texture : Object
    {
        internal Texture()
        {
        }

        public int width { get; internal set; }
        public int height { get; internal set; }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public void SetPixels(Color[] colors)
        {
        }

        // Nothing is uploaded to a GPU here.
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        internal Sprite()
        {
        }

        public Texture2D texture { get; private set; }

        /// <summary>
        /// Rect and pivot are dropped here, while Unity's sprite keeps them as its rect and pivot.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { texture = texture };
        }
    }
}
