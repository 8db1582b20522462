using UnityEngine;

/// <summary>
/// A booster offered before a level: it can be picked for the level once unlocked, and the first
/// time it is seen unlocked it plays its unlock animation (remembered in PlayerPrefs).
/// </summary>
public class UIPreLevelBoosterElement : UIBoosterElementBase
{
    public const string UnlockShownKey = "PreLevelBoosterUnlockShown_";
    public GameObject lockedRoot;

    private bool _unlockPending;

    private bool Locked { get { return GameController.HasInstance && GameController.Instance.IsBoosterLocked(boosterType); } }

    public void InitBoosterUnlock()
    {
        _unlockPending = !Locked && PlayerPrefs.GetInt(UnlockShownKey + boosterType, 0) == 0;
        if (lockedRoot)
            lockedRoot.SetActive(Locked || _unlockPending);
    }

    public void TryUnlockAnimation()
    {
        if (!_unlockPending)
            return;
        _unlockPending = false;
        PlayerPrefs.SetInt(UnlockShownKey + boosterType, 1);
        if (animator)
            animator.SetTrigger("Unlock");
        if (lockedRoot)
            lockedRoot.SetActive(false);
    }

    protected override bool CanUse()
    {
        return !Locked && GameController.Instance.GetBoosterCount(boosterType) > 0;
    }

    protected override void OnClick()
    {
        if (_active)
            GameController.Instance.DeselectBooster(boosterType);
        else if (CanUse())
            GameController.Instance.SelectBooster(boosterType);
        UpdateElement();
    }
}
