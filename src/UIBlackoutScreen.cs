using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen blackout over the garden (cutscenes); Show turns it on and fades it in, Hide fades
/// it out and then turns it off.
/// </summary>
public class UIBlackoutScreen : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float hideDuration = 0.5f;
    public float showDuration = 0.5f;

    public bool IsShown
    {
        get { return gameObject.activeSelf && (canvasGroup == null || canvasGroup.alpha >= 1f); }
    }

    public void Show()
    {
        gameObject.SetActive(true);
        if (canvasGroup == null)
            return;
        canvasGroup.DOKill();
        canvasGroup.alpha = 0f;
        canvasGroup.DOFade(1f, showDuration);
    }

    public void Hide()
    {
        if (canvasGroup == null || !gameObject.activeInHierarchy)
        {
            gameObject.SetActive(false);
            return;
        }

        canvasGroup.DOKill();
        canvasGroup.DOFade(0f, hideDuration).OnComplete(() =>
        {
            gameObject.SetActive(false);
            // Ready to be shown again at full darkness.
            canvasGroup.alpha = 1f;
        });
    }
}
