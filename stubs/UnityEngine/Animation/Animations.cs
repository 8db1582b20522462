// Stand-in for UnityEngine.Animations (AnimationPlayableOutput, AnimationClipPlayable): creating an
// output attaches its graph to the Animator (Animator.playableGraph); nothing is evaluated.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationClipPlayable
    {
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip) { return new AnimationClipPlayable(); }
    }

    public struct AnimationPlayableOutput
    {
        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            if (target != null) target.playableGraph = graph;
            return new AnimationPlayableOutput();
        }

        public void SetSourcePlayable(AnimationClipPlayable playable) { }
    }
}
