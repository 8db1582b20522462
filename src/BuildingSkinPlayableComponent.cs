/*
 * Animates a building skin when it is switched on or off. It always plays out its transition
 * before settling on the requested visibility. SetSkin stores the target state, activates the
 * object, and may play the main clip and sound if the transition type passes HasFlag. It then
 * plays every MultipleClipData entry whose flags match. OnComplete runs after the longest of these
 * clips, applies the stored visibility, stops the animator's graph and disables the animator.
 * UpdateAnimator must run before any clip plays, because it creates or re-enables the Animator the
 * graphs drive.
 */
using System;
using UnityEngine;
using UnityEngine.Playables;
using UnityEngine.Animations;
using System.Collections.Generic;

public class BuildingSkinPlayableComponent : BuildingSkinComponent
{
    /// <summary>
    /// With onlyActivate set, requests to hide are ignored, unless forceDisable is also set, in
    /// which case hiding is immediate with no animation.
    /// </summary>
    public bool onlyActivate;
    public bool forceDisable;
    public bool useSpeed;

    public AnimationClip clipData;

    public string audioContainerName;
    public string audioName;

    /// <summary>
    /// One extra clip that plays only for the transition types in its transitionType flags.
    /// </summary>
    [Serializable]
    public class MultipleClipData
    {
        public AnimationClip clipData;

        public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;

        /// <summary>
        /// Graph owned by this entry; it is destroyed and rebuilt on each Play so that repeated
        /// plays don't leave old graphs running.
        /// </summary>
        PlayableGraph m_Playable;

        public MultipleClipData() { }

        /// <summary>
        /// Builds a one-clip PlayableGraph that outputs to the given animator and starts it.
        /// duration is the clip's average duration, or 0 when no clip is assigned, so the caller
        /// then does not wait for it.
        /// </summary>
        public void Play(Animator animator, BuildingTransitionType type, out float duration)
        {
            duration = 0;

            var source = clipData;
            if (source == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogWarningFormat("Source is null", animator.gameObject.name);
                return;
            }

            if (m_Playable.IsValid())
                m_Playable.Destroy();

            m_Playable = PlayableGraph.Create();

            var playableOutput = AnimationPlayableOutput.Create(m_Playable, "Animation", animator);

            var clip = AnimationClipPlayable.Create(m_Playable, source);

            playableOutput.SetSourcePlayable(clip);

            m_Playable.Play();

            duration = clipData.averageDuration;
        }

        public bool ShouldPlay(BuildingTransitionType type)
        {
            // Uses the HasFlag helper to compare this entry's flags with the requested type.
            return HasFlag(transitionType, type);
        }
    }

    public List<MultipleClipData> multipleClipData;

    /// <summary>
    /// Target visibility, applied to the GameObject by OnComplete once the animations finish.
    /// </summary>
    bool m_Value;

    Animator m_Animator;

    /// <summary>
    /// Graph for the main clip; it is rebuilt on every animated SetSkin call.
    /// </summary>
    PlayableGraph m_Playable;

    public override void ForceSetSkin(bool value)
    {
        // Keeps m_Value in step so that a later OnComplete does not restore an old visibility.
        m_Value = value;

        base.ForceSetSkin(value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        // Hide immediately with no transition; OnComplete is not scheduled in this case.
        if (onlyActivate && forceDisable && !value)
        {
            m_Value = false;

            gameObject.SetActive(false);

            return;
        }

        // onlyActivate without forceDisable: a hide request is dropped and m_Value keeps its old
        // value.
        if (onlyActivate && !value)
            return;

        m_Value = value;

        // The object is shown even when hiding, so the transition can play on it; OnComplete sets
        // the final state.
        gameObject.SetActive(true);

        float animationDuration = 0;

        // Main clip path, taken only when the skin's own transitionType matches the requested
        // type.
        if (HasFlag(transitionType, type))
        {

            UpdateAnimator();

            var source = clipData;
            if (source == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                    Debug.LogWarningFormat("Source null, {0}", gameObject.name);
                // Returns before the extra clips and the OnComplete scheduling below.
                return;
            }

            if (m_Playable.IsValid())
                m_Playable.Destroy();

            m_Playable = PlayableGraph.Create();
            // GameTime mode makes the clip follow scaled game time.
            m_Playable.SetTimeUpdateMode(DirectorUpdateMode.GameTime);

            var playableOutput = AnimationPlayableOutput.Create(m_Playable, "Animation", m_Animator);

            var clip = AnimationClipPlayable.Create(m_Playable, source);

            playableOutput.SetSourcePlayable(clip);

            m_Playable.Play();

            animationDuration = clipData.averageDuration;

            PlayAudio();
        }


        for (int i = 0; i < multipleClipData.Count; i++)
        {
            if (multipleClipData[i].ShouldPlay(type))
            {
                UpdateAnimator();

                // Stops the animator's own graph so the clip graph built in Play drives the
                // Animator.
                var playableGraph = m_Animator.playableGraph;
                playableGraph.Stop();

                float duration;

                multipleClipData[i].Play(m_Animator, type, out duration);

                // The wait is the longest duration seen. Example: main clip 1.5 s and an extra
                // clip 2.0 s give a wait of 2.0 s.
                animationDuration = (duration > animationDuration) ? duration : animationDuration;

            }
        }

        // Waits until the longest clip ends; with no animation at all, completion runs at once.
        if (animationDuration > 0) InvokeHelper.Invoke(OnComplete, animationDuration);
        else OnComplete();

    }

    /// <summary>
    /// Gets the Animator, adding one if the object has none. It caches it, and re-enables it on
    /// later calls, because OnComplete disables it.
    /// </summary>
    public void UpdateAnimator()
    {
        if (m_Animator != null)
        {
            m_Animator.enabled = true;

            return;
        }

        m_Animator = gameObject.GetComponent<Animator>();
        if (m_Animator == null)
        {
            m_Animator = gameObject.AddComponent<Animator>();
        }
    }

    /// <summary>
    /// Runs after the transition. It applies m_Value and stops the animator's graph if it is valid.
    /// It then disables the animator so the last pose is not driven further.
    /// </summary>
    public override void OnComplete()
    {
        base.OnComplete();

        gameObject.SetActive(m_Value);

        if (m_Animator != null)
        {
            var playableGraph = m_Animator.playableGraph;
            if (playableGraph.IsValid())
            {
                m_Animator.playableGraph.Stop();
            }
            m_Animator.enabled = false;
        }
    }

    void PlayAudio()
    {
        // Plays audioName from the "QuestAudioContainer" container.
        MonoSingleton<AudioManager>.Instance.PlayACSound("QuestAudioContainer", audioName);
    }

    /// <summary>
    /// Pairs a name with a UnityEvent. Event() invokes it when an animation event's string
    /// parameter equals that name.
    /// </summary>
    [Serializable]
    public struct m_AnimationEvent
    {
        public string name;
        public UnityEngine.Events.UnityEvent m_event;
    }

    [Tooltip("Use Function - \"Event\"")]
    public List<m_AnimationEvent> events;

    /// <summary>
    /// Target for animation events whose function is "Event". Only the first entry with a matching
    /// name is invoked, and nothing happens when no entry matches.
    /// </summary>
    public virtual void Event(AnimationEvent eventName)
    {
        int eventIndex = events.FindIndex(e => e.name == eventName.stringParameter);

        if (eventIndex != -1)
        { events[eventIndex].m_event.Invoke(); }
    }
}
