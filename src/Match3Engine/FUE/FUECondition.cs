/*
 * Base for conditions that end a tutorial step: Wait is a coroutine that finishes once the
 * condition holds, and isFinished is a flag subclasses may set.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine.FUE
{
    [System.Serializable]
    public abstract class FUECondition
    {
        [HideInInspector]
        public bool isFinished;
        public abstract IEnumerator Wait();
    }
}
