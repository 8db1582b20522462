// Stand-in for UnityEngine.Audio.AudioMixerSnapshot: TransitionTo makes it its mixer's current
// snapshot (at once) and keeps the transition time asked for.
namespace UnityEngine.Audio
{
    public class AudioMixerSnapshot : Object
    {
        public AudioMixer audioMixer { get; set; }
        public float lastTransitionTime { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            lastTransitionTime = timeToReach;
            if (audioMixer != null) audioMixer.currentSnapshot = this;
        }
    }
}
