/*
 * Base for chip behaviours with a state animator and required initialization.
 */
using UnityEngine;

namespace Match3Engine
{
    public abstract class Immovable : ChipBehaviour
    {
        public Animator stateAnimator;

        public abstract void Initialize();
    }
}
