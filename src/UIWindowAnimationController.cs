using UnityEngine;

/// <summary>
/// Plays the windows' open and close animations and moves their states along them. A window with
/// no UIBaseWindowAnimation opens and closes at once.
/// </summary>
public class UIWindowAnimationController : MonoBehaviour
{
    public void PlayOpenAnimation(UIBaseWindow window)
    {
        window.gameObject.SetActive(true);
        var animation = window.windowAnimation;
        if (animation == null)
        {
            window.SwitchState(UIBaseWindow.WindowState.Open);
            return;
        }

        window.SwitchState(UIBaseWindow.WindowState.OpenAnimation);
        animation.PlayOpen(() =>
        {
            if (window != null && window.CurrentWindowState == UIBaseWindow.WindowState.OpenAnimation)
                window.SwitchState(UIBaseWindow.WindowState.Open);
        });
    }

    public void PlayCloseAnimation(UIBaseWindow window)
    {
        var animation = window.windowAnimation;
        // An inactive window has nothing to show, so it is hidden at once.
        if (animation == null || !window.gameObject.activeInHierarchy)
        {
            window.HideWindowImmediately();
            return;
        }

        window.SwitchState(UIBaseWindow.WindowState.CloseAnimation);
        animation.PlayClose(() =>
        {
            if (window != null && window.CurrentWindowState == UIBaseWindow.WindowState.CloseAnimation)
                window.HideWindowImmediately();
        });
    }

    public void HideImmediately(UIBaseWindow window)
    {
        if (window.windowAnimation != null)
            window.windowAnimation.Stop();
    }

    public void RemoveWindowAnimation(UIBaseWindow window)
    {
        if (window != null && window.windowAnimation != null)
            window.windowAnimation.Stop();
    }
}
