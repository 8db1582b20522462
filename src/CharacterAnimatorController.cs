using System.Collections;
using UnityEngine;

/// <summary>
/// Plays a character's (or an animated object's) Animator: the walk flag while it moves, bool
/// animations, and timed animations that cutscenes wait for through isSetAnimationEnd, with
/// their sound from the character's CharacterAnimationContainer.
/// </summary>
public class CharacterAnimatorController : MonoBehaviour
{
    public const string WALK_PARAMETER = "Walk";

    public Animator Animator;
    public string containerName;
    public bool PlayWithoutAudio;
    public bool isSetAnimationEnd = true;

    private CharacterAnimationContainer _container;
    private Coroutine _animationRoutine;

    void Awake()
    {
        if (Animator == null)
            Animator = GetComponentInChildren<Animator>(true);
    }

    public void AnimatorActivate(bool value)
    {
        if (Animator != null)
            Animator.enabled = value;
    }

    /// <summary>
    /// Takes the animation container of the character (containerName, else the object's name);
    /// it is there once the settings bundle is loaded.
    /// </summary>
    public void UpdateAnimatorController()
    {
        _container = ResourceManager.GetCharacterAnimationContainer(string.IsNullOrEmpty(containerName) ? name : containerName);
    }

    public void SetWalk(bool value)
    {
        PlayBoolAnimation(WALK_PARAMETER, value);
    }

    public void PlayBoolAnimation(string animation, bool value)
    {
        if (Animator != null && !string.IsNullOrEmpty(animation))
            Animator.SetBool(animation, value);
    }

    /// <summary>
    /// Triggers the animation on this Animator, or on the child object named objectName when one
    /// is given, and marks it ended after time seconds (the container's duration when time is 0)
    /// repeated count times; loop keeps it playing and never ends it.
    /// </summary>
    public void PlayAnimation(string animation, float time, int count, bool loop, string objectName)
    {
        Animator target = Animator;
        if (!string.IsNullOrEmpty(objectName))
        {
            var child = transform.Find(objectName);
            var found = child != null ? child.GetComponentInChildren<Animator>(true) : null;
            if (found != null)
                target = found;
        }
        if (target != null)
        {
            target.SetTrigger(animation);
            target.Play(animation);
        }

        var data = _container != null ? _container.GetAnimation(animation) : null;
        if (!PlayWithoutAudio && data != null && !string.IsNullOrEmpty(data.sound) && AudioManager.HasInstance)
            AudioManager.Instance.PlayACSound(_container.audioContainerName, data.sound);

        if (_animationRoutine != null)
            StopCoroutine(_animationRoutine);
        isSetAnimationEnd = false;
        if (loop)
            return;
        float duration = (time > 0 ? time : data != null ? data.duration : 0f) * Mathf.Max(1, count);
        _animationRoutine = StartCoroutine(EndAnimation(duration));
    }

    IEnumerator EndAnimation(float duration)
    {
        yield return new WaitForSeconds(duration);
        isSetAnimationEnd = true;
        _animationRoutine = null;
    }
}
