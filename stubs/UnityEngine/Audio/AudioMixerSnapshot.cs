// Stand-in for UnityEngine.Audio.AudioMixerSnapshot: TransitionTo makes it its mixer's current
// snapshot (at once).
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }

        public void TransitionTo(float timeToReach)
        {
            if (audioMixer != null) audioMixer.currentSnapshot = this;
        }
    }
}
