// Stand-in for UnityEngine.Animator: keeps its parameters (bools, ints and triggers, read back as
// set; a trigger reads as a set bool), its speed and the playable graph attached to it; animates
// nothing, so its current state is always over.
using System.Collections.Generic;
using UnityEngine.Playables;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; } = 1f;
        public bool isInitialized { get { return isActiveAndEnabled; } }
        public PlayableGraph playableGraph { get; internal set; }

        private T Get<T>(string name) { object v; return parameters.TryGetValue(name, out v) && v is T ? (T)v : default(T); }

        public void SetBool(string name, bool value) { parameters[name] = value; }
        public bool GetBool(string name) { return Get<bool>(name); }
        public void SetInteger(string name, int value) { parameters[name] = value; }
        public int GetInteger(string name) { return Get<int>(name); }
        public void SetTrigger(string name) { parameters[name] = true; }

        public void Play(string stateName) { }
        public void Update(float deltaTime) { }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }
}
