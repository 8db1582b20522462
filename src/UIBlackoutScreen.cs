using DG.Tweening;
using UnityEngine;

/// <summary>
/// Full-screen blackout over the garden (cutscenes); Hide fades it out and then turns it off.
/// </summary>
public class UIBlackoutScreen : MonoBehaviour
{
    public CanvasGroup canvasGroup;
    public float hideDuration = 0.5f;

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
