// Stand-in for UnityEngine.AudioSource: keeps clip, volume, loop and mute; Play starts a clock
// (unscaled time) so that isPlaying and time read as a playing clip would; nothing is heard.
namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        [SerializeField] private AudioClip m_Clip;
        [SerializeField] private float m_Volume = 1f;
        [SerializeField] private bool m_Loop;
        [SerializeField] private bool m_Mute;
        private bool playing;
        private float startTime;

        public AudioClip clip { get { return m_Clip; } set { m_Clip = value; } }
        public float volume { get { return m_Volume; } set { m_Volume = Mathf.Clamp01(value); } }
        public bool loop { get { return m_Loop; } set { m_Loop = value; } }
        public bool mute { get { return m_Mute; } set { m_Mute = value; } }

        private float Elapsed { get { return Time.unscaledTime - startTime; } }

        public bool isPlaying { get { return playing && clip != null && (loop || Elapsed < clip.length); } }
        public float time
        {
            get { if (!playing || clip == null || clip.length <= 0) return 0; return loop ? Elapsed % clip.length : Mathf.Min(Elapsed, clip.length); }
            set { startTime = Time.unscaledTime - value; }
        }

        public void Play() { playing = true; startTime = Time.unscaledTime; }
        public void Stop() { playing = false; }
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }
}
