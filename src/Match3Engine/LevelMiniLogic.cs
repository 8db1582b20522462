/*
 * Base component for per-level logic pieces, holding playing, complete, failed and finished flags
 * behind virtual read-only properties. Initialize only marks the component playing. ResetAll
 * returns every flag to its starting state and stops this component's coroutines. FinishLogic and
 * MainRoutine are empty here for subclasses to override.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    public class LevelMiniLogic: MonoBehaviour
    {
        protected bool _complete = false;
        protected bool _failed = false;
        protected bool _finished = false;
        protected bool _playing = true;

        public virtual bool IsPlaying => _playing;
        public virtual bool IsComplete => _complete;
        public virtual bool IsFailed => _failed;
        public virtual bool IsFinished => _finished;        

        public virtual void Initialize(Match3Level.FieldData fd)
        {
            _playing = true;
        }

        public virtual void ResetAll()
        {
            _playing = true;
            _complete = false;
            _failed = false;
            _finished = false;

            StopAllCoroutines();
        }

        public virtual void FinishLogic()
        {
        }

        protected virtual IEnumerator MainRoutine()
        {
            yield break;
        }
    }
}
