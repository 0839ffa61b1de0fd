// Stand-in for the Unity engine (UnityEngine): lights, renderers, materials, meshes, textures and sprites hold plain values; nothing is drawn.
using System;
using System.Collections.Generic;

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
        internal Dictionary<string, Texture> textures = new Dictionary<string, Texture>();
        internal Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        // The renderer whose own copy this is (Renderer.material).
        internal Renderer owner;

        internal Material()
        {
        }

        internal Material Copy()
        {
            Material copy = new Material();
            copy.name = name;
            copy.textures = new Dictionary<string, Texture>(textures);
            copy.offsets = new Dictionary<string, Vector2>(offsets);
            return copy;
        }

        public void SetTexture(string name, Texture value)
        {
            textures[name] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            offsets[name] = value;
        }
    }

    public class Renderer : Component
    {
        Material assigned;

        public bool enabled { get; set; } = true;

        // As Unity: reading material gives this renderer its own copy of a shared one (a prefab's, an Instantiate source's).
        public Material material
        {
            get
            {
                if (assigned == null)
                {
                    assigned = new Material();
                }
                else if (assigned.owner != this)
                {
                    assigned = assigned.Copy();
                }
                assigned.owner = this;
                return assigned;
            }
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
        internal Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            pixels = (Color[])colors.Clone();
        }

        // Nothing is uploaded to a GPU here.
        public void Apply()
        {
        }
    }

    public class Sprite : Object
    {
        internal Texture2D texture;
        internal Rect rect;
        internal Vector2 pivot;

        internal Sprite()
        {
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            Sprite sprite = new Sprite();
            sprite.texture = texture;
            sprite.rect = rect;
            sprite.pivot = pivot;
            return sprite;
        }
    }
}
