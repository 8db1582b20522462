/*
 * Caches its character animator and movement controller in Awake. In Start it registers itself
 * with the game controller, and it does so only when a GameController instance exists.
 */
using DG.Tweening;
using UnityEngine;
using CharacterSystem;

[RequireComponent(typeof(CharacterAnimatorController))]
public class AnimationObject : MonoBehaviour
{
    public string ObjectName;

    public CharacterAnimatorController AnimController;
    public MovementController MovementController;

    protected virtual void Awake()
    {
        AnimController = GetComponent<CharacterAnimatorController>();
        MovementController = GetComponent<MovementController>();
    }

    void Start()
    {
        if (GameController.Instance != null)
        {
            GameController.Instance.AddAnimationObject(this);
        }
    }
}
