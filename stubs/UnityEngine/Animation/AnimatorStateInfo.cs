// Stand-in for UnityEngine.AnimatorStateInfo: an Animator's current state; as nothing is animated,
// every state is over at once (length 0, normal speed).
namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        public float length { get { return 0f; } }
        public float speedMultiplier { get { return 1f; } }
    }
}
