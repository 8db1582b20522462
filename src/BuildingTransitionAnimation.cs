using UnityEngine;

/// <summary>
/// An animation on one of a building's goTransitions objects, played when the building changes
/// skin with a matching transition (and, when set, into the given state or skin).
/// </summary>
public abstract class BuildingTransitionAnimation : MonoBehaviour
{
    public BuildingSkinComponent.BuildingTransitionAnimationType transitionType = BuildingSkinComponent.BuildingTransitionAnimationType.Progress;
    [Tooltip("Empty: any skin")]
    public string skinName;

    public virtual bool ShouldPlay(BuildingTransitionType type, Building.State newState, string newSkin)
    {
        return BuildingSkinComponent.HasFlag(transitionType, type) && (string.IsNullOrEmpty(skinName) || skinName == newSkin);
    }

    public abstract void PlayAnimation();
}
