using UnityEngine;

/// <summary>
/// The mole of the Mole booster on the level HUD: shown while the booster is selected (its
/// animator plays the "Show" state), hidden otherwise.
/// </summary>
public class UIMoleAnimation : MonoBehaviour
{
    public Animator animator;

    public void Show()
    {
        gameObject.SetActive(true);
        if (animator)
            animator.SetTrigger("Show");
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
