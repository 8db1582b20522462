// Stand-in for UnityEngine.ParticleSystem: simulates no particle. Play/Stop/Clear keep the playing
// state (with the children's systems when asked); a looping system plays until stopped, another
// for its delay, duration and particle lifetime (scaled time). The main module's settings are kept.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public struct MinMaxGradient
        {
            [SerializeField] private Color m_Color;
            public MinMaxGradient(Color color) { m_Color = color; }
            public Color color { get { return m_Color; } set { m_Color = value; } }
        }

        public struct MainModule
        {
            private readonly ParticleSystem system;
            internal MainModule(ParticleSystem system) { this.system = system; }
            public float duration { get { return system.m_Duration; } set { system.m_Duration = value; } }
            public MinMaxGradient startColor { get { return system.m_StartColor; } set { system.m_StartColor = value; } }
        }

        [SerializeField] private float m_Duration = 5f;
        [SerializeField] private bool m_Loop = true;
        [SerializeField] private MinMaxGradient m_StartColor = new MinMaxGradient(Color.white);
        [SerializeField] private float m_StartLifetime = 5f;
        [SerializeField] private float m_StartDelay;
        private bool playing;
        private float startTime;

        public MainModule main { get { return new MainModule(this); } }
        public float duration { get { return m_Duration; } }
        public float startLifetime { get { return m_StartLifetime; } set { m_StartLifetime = value; } }
        public float startDelay { get { return m_StartDelay; } set { m_StartDelay = value; } }

        public bool isPlaying { get { return playing && (m_Loop || Time.time - startTime <= m_StartDelay + m_Duration + m_StartLifetime); } }

        private ParticleSystem[] Systems(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }

        public void Play() { Play(true); }
        public void Play(bool withChildren) { foreach (var s in Systems(withChildren)) { s.playing = true; s.startTime = Time.time; } }
        public void Stop() { Stop(true); }
        public void Stop(bool withChildren) { foreach (var s in Systems(withChildren)) s.playing = false; }
        /// <summary>
        /// Clear does nothing in this stub, whereas Unity removes the live particles (of child
        /// systems too, by default) without stopping the system.
        /// </summary>
        public void Clear() { }
    }
}
