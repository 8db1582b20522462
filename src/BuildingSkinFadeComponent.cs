/*
 * Shows a skin at once with full alpha and hides it by fading the SpriteRenderer on each listed
 * object to transparent white over duration. _value holds the last requested state, and OnComplete
 * applies it as this object's active state once the fade is done.
 */
using DG.Tweening;
using UnityEngine;

public class BuildingSkinFadeComponent : BuildingSkinComponent

{
    public GameObject[] renderers;

    public float duration = 0.5f;

    public Ease ease = Ease.Linear;

    protected bool _value;

    public override void ForceSetSkin(bool value)
    {
        _value = value;
        // Alpha is restored first, so a part hidden by a finished fade reappears opaque.
        if (value) RestoreAlpha();
        base.ForceSetSkin(value);
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        _value = value;
        if (value)
        {
            RestoreAlpha();
            OnComplete();
        }
        else
        {
            // The target is white with zero alpha, so any tint is also faded toward white.
            var nextTransparent = new Color(1f, 1f, 1f, 0f);
            for (int i = 0; i < renderers.Length; i++)
            {
                var render = renderers[i].GetComponent<SpriteRenderer>();
                var tween = DOTween.To(() => render.color, x => render.color = x, nextTransparent, duration).SetEase(ease);
                // Only the first tween gets the callback; all share duration and ease, so they end
                // together. With an empty renderers array no tween runs and OnComplete is never
                // called.
                if (i == 0) tween.OnComplete(OnComplete);

                tween.Play();
            }
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
    }

    /// <summary>
    /// Undoes a finished hide fade, which leaves every renderer fully transparent.
    /// </summary>
    private void RestoreAlpha()
    {
        for (int i = 0; i < renderers.Length; i++)
        {
            var render = renderers[i].GetComponent<SpriteRenderer>();
            var color = render.color;
            color.a = 1f;
            render.color = color;
        }
    }

    [ContextMenu("FindAllSpriteRenderers")]
    protected void FindAllSpriteRenderers()
    {

    }
}
