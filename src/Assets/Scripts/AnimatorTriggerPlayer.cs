/*
 * Fires the named trigger on the assigned Animator each time this component is enabled.
 */
using UnityEngine;

namespace Assets.Scripts
{
    public class AnimatorTriggerPlayer : MonoBehaviour
    {
        public Animator animator;
        public string triggerName;

        void OnEnable()
        {
            animator.SetTrigger(triggerName);
        }
    }
}
