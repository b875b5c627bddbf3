// Stand-in for Unity (UnityEngine): AudioSource and AudioClip; nothing is heard, isPlaying lasts the clip's length.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        internal float lengthSeconds = 1f;

        public AudioClip() { }
        public float length => lengthSeconds;
    }

    public class AudioSource : Behaviour
    {
        bool playing, awoke;
        float endsAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }
        public bool playOnAwake { get; set; } = true;

        public bool isPlaying => playing && clip != null && (loop || Time.unscaledTime < endsAt);

        public void Play()
        {
            if (clip == null) { playing = false; return; }
            playing = true;
            endsAt = Time.unscaledTime + clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f);
        }

        public void Stop() => playing = false;

        /// <summary>
        /// playOnAwake starts the clip at the first engine update here, where Unity starts it when
        /// the source is enabled.
        /// </summary>
        internal override void EngineUpdate()
        {
            if (awoke) return;
            awoke = true;
            if (playOnAwake && !playing) Play();
        }
    }
}
