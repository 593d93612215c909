// Stand-in of the engine (not the engine itself): renderers, sound and animation components and the
// assets they use. Nothing is drawn and no sound is played: they only keep the state that the
// scripts set.

namespace UnityEngine
{
    public sealed class Sprite : Object
    {
    }

    public sealed class AudioClip : Object
    {
    }

    public sealed class Material : Object
    {
        public Vector2 mainTextureOffset { get; set; }
    }

    public class Renderer : Component
    {
        [field: SerializeField] public bool enabled { get; set; } = true;
    }

    public sealed class SpriteRenderer : Renderer
    {
        [field: SerializeField] public Sprite sprite { get; set; }
        [field: SerializeField] public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
        [field: SerializeField] public bool flipX { get; set; }
        [field: SerializeField] public int sortingOrder { get; set; }
    }

    public sealed class MeshRenderer : Renderer
    {
        private Material _material;

        /// <summary>
        /// The renderer's own material, made on first use.
        /// </summary>
        public Material material
        {
            get { return _material ??= new Material(); }
        }
    }

    public sealed class AudioSource : Behaviour
    {
        [field: SerializeField] public AudioClip clip { get; set; }
        [field: SerializeField] public float volume { get; set; } = 1f;

        public void Play()
        {
        }

        public void Stop()
        {
        }
    }

    /// <summary>
    /// No clip is evaluated: the clips are art.
    /// </summary>
    public sealed class Animation : Behaviour
    {
        public void Play()
        {
        }

        public void Play(string animation)
        {
        }

        public void Stop()
        {
        }
    }

    public sealed class Camera : Behaviour
    {
    }
}
