// Stand-in for UnityEngine.Audio.AudioMixerSnapshot: TransitionTo makes it its mixer's current
// snapshot (at once).
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        [SerializeField] private AudioMixer m_AudioMixer;
        public AudioMixer audioMixer { get { return m_AudioMixer; } set { m_AudioMixer = value; } }

        public void TransitionTo(float timeToReach)
        {
            if (m_AudioMixer != null) m_AudioMixer.currentSnapshot = this;
        }
    }
}
