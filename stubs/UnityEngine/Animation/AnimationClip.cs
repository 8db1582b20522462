// Stand-in for UnityEngine.AnimationClip: a blank placeholder with a length in seconds (0 for a
// clip loaded from an animation file, unless its data file gives m_Length); holds no curves.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        [SerializeField] private float m_Length;
        public float length { get { return m_Length; } }
        public float averageDuration { get { return m_Length; } }
    }
}
