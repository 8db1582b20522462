// Stand-in for UnityEngine.Animator: keeps its parameters (bools, ints, floats and triggers, read
// back as set; a trigger stays set until ResetTrigger), the controller, the speed and the state it
// was last told to play; animates nothing.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<int, object> parameters = new Dictionary<int, object>();
        private AnimatorStateInfo state;

        public RuntimeAnimatorController runtimeAnimatorController { get; set; }
        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public PlayableGraph playableGraph { get; internal set; }

        public static int StringToHash(string name)
        {
            unchecked { int h = (int)2166136261; foreach (var ch in name) h = (h ^ ch) * 16777619; return h; }
        }

        private T Get<T>(string name) { object v; return parameters.TryGetValue(StringToHash(name), out v) && v is T ? (T)v : default(T); }

        public void SetBool(string name, bool value) { parameters[StringToHash(name)] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { parameters[StringToHash(name)] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetFloat(string name, float value) { parameters[StringToHash(name)] = value; }
        public float GetFloat(string name) { return Get<float>(name); }
        public void SetTrigger(string name) { parameters[StringToHash(name)] = true; Enter(name); }
        public void ResetTrigger(string name) { parameters.Remove(StringToHash(name)); }

        public void Play(string stateName) { Play(stateName, -1, 0f); }
        public void Play(string stateName, int layer, float normalizedTime) { Enter(stateName); }

        private void Enter(string name)
        {
            float length = 0;
            if (runtimeAnimatorController != null)
                foreach (var c in runtimeAnimatorController.animationClips) if (c != null && c.name == name) length = c.length;
            state = new AnimatorStateInfo { name = name, startTime = Time.time, length = length, speed = speed, speedMultiplier = 1f };
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            if (state.speedMultiplier == 0) state.speedMultiplier = state.speed = 1f;
            return state;
        }
    }
}
