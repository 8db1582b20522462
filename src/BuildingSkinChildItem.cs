/*
 * Shows or hides a fixed list of child objects directly, leaving this object's own active state
 * and the revert flag aside; tween and childCount are kept for subclasses that animate the
 * children.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinChildItem : BuildingSkinComponent
{
    [Tooltip("Childs of current object")]
    public GameObject[] childs;
    public Tweener tween;
    public int childCount;

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        for (int i = 0, cnt = childs.Length; i < cnt; i++)
        {
            childs[i].SetActive(value);
        }
    }

    /// <summary>
    /// Left empty, so the inherited ForceSetSkin only toggles this object itself.
    /// </summary>
    public override void OnComplete()
    {
    }
}
