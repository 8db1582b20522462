/*
 * Supplies loading screens with interchangeable modes and shows a random booster hint animation
 * while loading. Each BaseLoadingMode subclass pairs two localized captions from the "Predef"
 * table with a progress source: the SceneLoader's scene progress, the GameController's locations
 * progress, or the SceneLoader singleton's bundle progress. UIBlastLoadingHint keeps a serialized
 * list of Spine skeletons, one per booster type. AnimateOpen picks one whose booster is unlocked
 * at the current match-3 level and plays its start animation. AnimateClose plays its finish
 * animation, and the completion handler then hides it.
 */
using Assets.Scripts.Utilities;
using Match3Engine;
using Spine;
using Spine.Unity;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public abstract class BaseLoadingMode
{
    public abstract string GetLoadingStartAnimationText();
    public abstract string GetLoadingEndAnimationText();
    public abstract float GetProgressValue();
}

public class DefaultLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.Loading", "Predef");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.Loading...", "Predef");
    }

    public override float GetProgressValue()
    {
        return SceneLoader.GetSceneLoadingProgress();
    }
}

public class LocationsLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading", "Predef");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.LocationsLoading...", "Predef");
    }

    public override float GetProgressValue()
    {
        // Reports 0 until the GameController singleton exists and has a locations controller, so
        // this mode can be polled before either is created.
        var progress = 0f;
        if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.Locations != null)
        {
            progress = MonoSingleton<GameController>.Instance.Locations.GetLoadingProgressValue();
        }
        return progress;
    }
}

public class ResourcesLoadingMode : BaseLoadingMode
{
    public override string GetLoadingEndAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading", "Predef");
    }

    public override string GetLoadingStartAnimationText()
    {
        return Language.Get("LoadingScreen.ResourcesLoading...", "Predef");
    }

    public override float GetProgressValue()
    {
        return MonoSingleton<SceneLoader>.Instance.GetBundlesLoadingProgress();
    }
}

public class UIBlastLoadingHint : MonoBehaviour
{
    [System.Serializable]
    public class BoosterHint
    {
        public BoosterType Type;
        public SkeletonGraphic Skeleton;
        public string StartAnimation;
        public string FinishAnimation;
    }

    [SerializeField]
    private List<BoosterHint> _hints;

    private BoosterHint _openedHint;
    /// <summary>
    /// Guards Init so each skeleton's Complete handler is subscribed once, whichever of Awake or
    /// AnimateOpen runs first.
    /// </summary>
    private bool _initialized;

    /// <summary>
    /// When set, enabling the object opens the hint at TestHintIndex and closes it two seconds
    /// later.
    /// </summary>
    public bool TestMode;
    public int TestHintIndex;

    private void Awake()
    {
        Init();
    }

    private void OnEnable()
    {
        if (TestMode)
        {
            AnimateOpen();
            this.After(2f, AnimateClose);
        }
    }


    public void AnimateOpen()
    {
        Init();
        // Level 1 is used when there is no GameController, so only boosters unlocked at level 1
        // and prelevel boosters qualify.
        var level = 1;
        if (GameController.Instance != null)
        {
            level = GameController.Instance.GetMatch3Level(false, false);
        }
        // A hint qualifies when the level reaches its booster's minimum match-3 level from the
        // game settings, or when its booster is a prelevel one.
        var hints = _hints.Where(hint => level >= ResourceManager.GetGameSettings().GetBoosterMinMatch3Level(hint.Type) || Utils.IsPrelevelBooster(hint.Type)).ToList();

        // Every skeleton is hidden first, also when the early return below leaves nothing open, so
        // at most one hint is visible.
        foreach (var hint in _hints)
        {
            hint.Skeleton.gameObject.SetActive(false);
        }

        if (!hints.Any()) return;

        _openedHint = hints.GetRandom();
        // Test mode indexes the full list, ignoring the level filter.
        if (TestMode) _openedHint = _hints[TestHintIndex];

        _openedHint.Skeleton.gameObject.SetActive(true);
        _openedHint.Skeleton.AnimationState.SetAnimation(0, _openedHint.StartAnimation, false);

        // The skeleton is made fully transparent and its previous color is restored after the next
        // update, so it stays invisible during the frame in which the start animation is set.
        var tempColor = _openedHint.Skeleton.color;
        _openedHint.Skeleton.color = Color.white.SetAlpha(0f);
        this.AfterUpdate(() => _openedHint.Skeleton.color = tempColor);
    }

    public void AnimateClose()
    {
        // Nothing happens when no hint is open, for example when no booster qualified.
        if (_openedHint == null) return;
        _openedHint.Skeleton.AnimationState.SetAnimation(0, _openedHint.FinishAnimation, false);
    }

    private void Init()
    {
        if (_initialized) return;
        _initialized = true;
        foreach (var hint in _hints)
        {
            // Each skeleton is activated for the subscription and deactivated again, leaving every
            // hint hidden until one is opened.
            hint.Skeleton.gameObject.SetActive(true);
            hint.Skeleton.AnimationState.Complete += HandleAnimationComplete;
            hint.Skeleton.gameObject.SetActive(false);
        }
    }

    private void HandleAnimationComplete(TrackEntry trackEntry)
    {
        // Only a completed animation named "finish" hides and clears the open hint; completion of
        // the start animation is ignored.
        if (trackEntry.Animation.Name == "finish")
        {
            _openedHint.Skeleton.gameObject.SetActive(false);
            _openedHint = null;
        }
    }
}
