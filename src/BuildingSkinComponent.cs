/*
 * Base for one building part that is shown when its skin is selected and hidden otherwise. SetSkin
 * and ForceSetSkin both set this GameObject active, inverted when revert is set, and then call
 * OnComplete. Subclasses override them to animate instead. HasFlag tests a BuildingTransitionType
 * against the animation-type mask.
 */
using System;
using UnityEngine;

public class BuildingSkinComponent : MonoBehaviour
{
    /// <summary>
    /// Inverts the requested state, so this part shows when its skin is not selected.
    /// </summary>
    public bool revert;

    public BuildingTransitionAnimationType transitionType = BuildingTransitionAnimationType.None;

    [Flags]
    public enum BuildingTransitionAnimationType
    {
        None = 1,
        Progress = 2,
        FreeCustomization = 4,
        MakeCustomizable = 8,
        FromCustomize = 16,
        InCustomize = 32,
    }

    public virtual void ForceSetSkin(bool value)
    {
        if (revert)
        {
            value = !value;
        }
        gameObject.SetActive(value);
        OnComplete();
    }

    public virtual void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        if (revert)
        {
            value = !value;
        }
        gameObject.SetActive(value);
        OnComplete();
    }

    public virtual void OnComplete()
    {
    }

    public static bool HasFlag(BuildingTransitionAnimationType a, BuildingTransitionType b)
    {
        // The flag bit is 1 shifted by b's numeric value: a b of 0 gives 1 and matches None, while
        // 3 gives 8 and matches only when a includes MakeCustomizable.
        var flag = 1 << (int)b;
        var ai = (int)a;
        return (ai & flag) == flag;
    }
}
