// Stand-in for the Unity engine's assets and built-in components (sprites, text, audio, animation,
// 2D physics): plain holders of what the scripts set, since there is no renderer, speaker or
// physics simulation here; the start and the tests hand on the touches between objects.
namespace UnityEngine
{
    public class Sprite : Object { }

    public class AudioClip : Object { }

    public class TextAsset : Object
    {
        public TextAsset(string text) => this.text = text;
        public string text { get; }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
    }

    public class TextMesh : Component
    {
        public string text;
        public Color color = new Color { r = 1, g = 1, b = 1, a = 1 };
    }

    /// <summary>The speaker: it holds the clip it plays last, and whether it is muted.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public void Play() { }
    }

    /// <summary>Animation is the renderer's part: parameters set here change nothing that can be seen.</summary>
    public class Animator : Behaviour
    {
        public void SetBool(string name, bool value) { }
    }

    public class Rigidbody2D : Component
    {
        public bool isKinematic;
        public Vector2 velocity;
    }

    public class Collider2D : Behaviour
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D { }

    public class Collision2D
    {
        public Collision2D(GameObject other) => gameObject = other;
        public GameObject gameObject { get; }
    }

    public static class Physics2D
    {
        /// <summary>No bodies are simulated here: balls only touch what the start says they touch.</summary>
        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore) { }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "Ball" };
        public static int NameToLayer(string layerName) => System.Array.IndexOf(layers, layerName);
    }
}
