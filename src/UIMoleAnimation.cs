using DG.Tweening;
using UnityEngine;

/// <summary>
/// The mole that pops up on the match-3 HUD: Show grows it in, Hide removes it at once.
/// </summary>
public class UIMoleAnimation : MonoBehaviour
{
    public float showDuration = 0.3f;

    public void Show()
    {
        gameObject.SetActive(true);
        transform.DOKill();
        transform.localScale = Vector3.zero;
        transform.DOScale(Vector3.one, showDuration);
    }

    public void Hide()
    {
        transform.DOKill();
        gameObject.SetActive(false);
    }
}
