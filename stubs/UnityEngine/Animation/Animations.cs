// Stand-in for UnityEngine.Animations (AnimationPlayableOutput, AnimationClipPlayable): creating an
// output attaches its graph to the Animator (Animator.playableGraph); nothing is evaluated.
using UnityEngine.Playables;

namespace UnityEngine.Animations
{
    public struct AnimationClipPlayable
    {
        public AnimationClip clip { get; private set; }
        public static AnimationClipPlayable Create(PlayableGraph graph, AnimationClip clip) { return new AnimationClipPlayable { clip = clip }; }
    }

    public struct AnimationPlayableOutput
    {
        public Animator target { get; private set; }
        public AnimationClipPlayable source { get; private set; }

        public static AnimationPlayableOutput Create(PlayableGraph graph, string name, Animator target)
        {
            if (target != null) target.playableGraph = graph;
            return new AnimationPlayableOutput { target = target };
        }

        public void SetSourcePlayable(AnimationClipPlayable playable) { source = playable; }
    }
}
