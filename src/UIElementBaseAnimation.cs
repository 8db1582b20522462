using UnityEngine;

/// <summary>
/// Shows and hides one interface element with an animation.
/// </summary>
public abstract class UIElementBaseAnimation : MonoBehaviour
{
    [SerializeField] private RectTransform _targetElement;

    /// <summary>
    /// The animated element; without one set, the element this component sits on.
    /// </summary>
    public RectTransform TargetElement
    {
        get { return _targetElement != null ? _targetElement : (_targetElement = transform as RectTransform); }
    }

    public abstract void ShowElement(UIAnimationMode mode = UIAnimationMode.Default);

    public abstract void HideElement(UIAnimationMode mode = UIAnimationMode.Default);

    public virtual void ReturnPositionToStartValue()
    {
    }

    public virtual bool IsAnimationPlaying()
    {
        return false;
    }
}
