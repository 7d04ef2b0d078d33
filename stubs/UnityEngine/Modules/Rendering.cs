// Stand-in for Unity's renderers and particles: they keep what the scripts set (nothing is drawn).
namespace UnityEngine
{
    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public bool flipX, flipY;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }
}
