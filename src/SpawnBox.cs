using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// The box a new character comes out of: it plays its opening for openDuration seconds, raises
/// OnComplete (the character is added then) and removes itself destroyDelay seconds later.
/// </summary>
public class SpawnBox : MonoBehaviour
{
    public float openDuration = 1f;
    public float destroyDelay = 1f;
    public string openAnimation = "Open";

    public event Action OnComplete;

    IEnumerator Start()
    {
        var animator = GetComponentInChildren<Animator>();
        if (animator != null)
            animator.SetTrigger(openAnimation);
        yield return new WaitForSeconds(openDuration);
        if (OnComplete != null)
            OnComplete();
        Destroy(gameObject, destroyDelay);
    }
}
