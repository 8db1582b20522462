// Stand-in for UnityEngine.AnimatorStateInfo: the state an Animator was last told to play (by Play,
// or the name of its last trigger), with its length (the controller's clip of that name, else 0).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal string name;
        internal float startTime;
        public float length { get; internal set; }
        public float speed { get; internal set; }
        public float speedMultiplier { get; internal set; }
        public bool loop { get { return false; } }
        public int shortNameHash { get { return Animator.StringToHash(name ?? ""); } }
        public float normalizedTime { get { return length > 0 ? (Time.time - startTime) * speed / length : 1f; } }
        public bool IsName(string name) { return this.name == name; }
    }
}
