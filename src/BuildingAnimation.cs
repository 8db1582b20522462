using UnityEngine;

/// <summary>
/// Base of the small tween animations a building plays when tapped or customized; each kind
/// overrides the one it plays.
/// </summary>
public abstract class BuildingAnimation : MonoBehaviour
{
    public virtual void AnimateClick()
    {
    }

    public virtual void PlayCustomizeAnimation()
    {
    }
}
