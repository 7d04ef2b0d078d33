// Stand-in for Unity's audio: no sound is made; a source keeps its clip and settings and plays for the clip's
// length of game time, so scripts and tests can see what plays.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) =>
            new AudioClip { name = name, length = frequency > 0 ? (float)lengthSamples / frequency : 0f };
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute, loop;
        float mStartedAt = -1f;

        /// <summary>Not Unity's: how many times Play ran, and the last clip played (tests).</summary>
        public int playCount { get; private set; }
        public AudioClip lastPlayed { get; private set; }

        public bool isPlaying => mStartedAt >= 0 && clip != null && (loop || Time.time - mStartedAt < clip.length);

        public void Play() {
            mStartedAt = Time.time;
            playCount++;
            lastPlayed = clip;
        }
        public void Stop() => mStartedAt = -1f;
    }
}
