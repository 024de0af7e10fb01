// Stand-in for the Unity engine's rendering, animation and audio types (UnityEngine): plain data
// that keeps what the scripts set. Nothing is drawn; GL and Graphics calls do nothing. AudioSource
// reports what plays through EngineHost.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Texture : Object
    {
        public int width, height;
    }

    public enum TextureFormat { ARGB32 = 5 }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipChain) : this(width, height) { }
        /// <summary>
        /// Empty here: the texture keeps its pixels. The engine copies the given rect of the active
        /// render target into the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply() { }
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }

    public class Sprite : Object
    {
        public Texture2D texture;
        /// <summary>
        /// The rect and pivot are ignored and the sprite takes the texture's name. In the engine
        /// the sprite covers only the given rect of the texture.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { name = texture.name, texture = texture }; }
    }

    public class Shader : Object { }

    public class Material : Object
    {
        public Texture mainTexture;
        internal Renderer owner;
        public Material(Shader shader) { }
        internal Material CopyFor(Renderer renderer) { Material m = (Material)MemberwiseClone(); m.owner = renderer; return m; }
    }

    public class Font : Object { }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];
        public void SetVertices(List<Vector3> inVertices) { vertices = inVertices.ToArray(); }
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public int sortingOrder;
        public string sortingLayerName = "Default";
        public Material[] materials = new Material[0];
        /// <summary>As in the engine, the first use gives this renderer its own copy of a shared material.</summary>
        public Material material
        {
            get
            {
                if (materials.Length == 0) return null;
                if (materials[0] != null && materials[0].owner != this) materials[0] = materials[0].CopyFor(this);
                return materials[0];
            }
            set { if (materials.Length == 0) materials = new Material[1]; materials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public static class GL
    {
        public static void PushMatrix() { }
        public static void PopMatrix() { }
        public static void LoadPixelMatrix(float left, float right, float bottom, float top) { }
    }

    public static class Graphics
    {
        public static void DrawTexture(Rect screenRect, Texture texture, Material mat = null) { }
    }

    /// <summary>Keeps the state it was last asked to play.</summary>
    public class Animator : Behaviour
    {
        public string state = string.Empty;
        /// <summary>
        /// The state changes at once and the duration is ignored; the engine blends into the new
        /// state over that time.
        /// </summary>
        public void CrossFade(string stateName, float normalizedTransitionDuration) { state = stateName; }
    }

    public class AudioClip : Object { }

    /// <summary>Keeps what plays and reports it.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
            if (isPlaying) EngineHost.Log("sound: " + clip.name);
        }

        public void Stop() { isPlaying = false; }
    }
}
