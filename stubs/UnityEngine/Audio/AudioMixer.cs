// Stand-in for UnityEngine.Audio.AudioMixer: exposed parameters set by name are kept and read back;
// the snapshot last transitioned to is kept.
using System.Collections.Generic;

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        private readonly Dictionary<string, float> values = new Dictionary<string, float>();

        public AudioMixerSnapshot currentSnapshot { get; internal set; }

        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) { return values.TryGetValue(name, out value); }
    }
}
