// Stand-in for UnityEngine.RuntimeAnimatorController: an animator controller asset, a placeholder
// with the clips its data file lists.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object
    {
        [SerializeField] private AnimationClip[] m_AnimationClips = new AnimationClip[0];
        public AnimationClip[] animationClips { get { return m_AnimationClips; } }
    }
}
