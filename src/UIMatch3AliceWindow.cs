using UnityEngine;

/// <summary>
/// Alice beside the level field, happy or sad; an animator trigger may start her animation.
/// </summary>
public class UIMatch3AliceWindow : UIBaseWindow
{
    public GameObject happyAlice;
    public GameObject sadAlice;
    public Animator animator;

    public void ShowAlice(bool happy, string trigger)
    {
        if (!IsWindowVisible())
            OpenWindow();
        happyAlice.SetActive(happy);
        sadAlice.SetActive(!happy);
        if (animator != null && !string.IsNullOrEmpty(trigger))
            animator.SetTrigger(trigger);
    }

    /// <summary>
    /// Hides that Alice; the window closes once neither is shown.
    /// </summary>
    public void HideAlice(bool happy)
    {
        (happy ? happyAlice : sadAlice).SetActive(false);
        if (!happyAlice.activeSelf && !sadAlice.activeSelf)
            CloseWindow();
    }
}
