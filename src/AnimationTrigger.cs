/*
 * Passes trigger and bool parameter changes, by parameter name, to the first Animator on this
 * object or its children, found once in Awake.
 */
using UnityEngine;

public class animationTrigger : MonoBehaviour
{
	private Animator anim;

	private void Awake()
	{
		anim = GetComponentInChildren<Animator>();
	}

	public void AnimationSwitchTriger(string trigger)
	{
		anim.SetTrigger(trigger);
	}

	public void AnimationSwitchBoolTrue(string BTtrigger)
	{
		anim.SetBool(BTtrigger, true);
	}

    public void AnimationSwitchBoolFalse(string BFtrigger)
    {
        anim.SetBool(BFtrigger, false);
    }
}
