/*
 * Pulses every SpriteRenderer under this object between white and a light gray in an endless loop.
 * Play rebuilds childs from the direct children and starts a tween toward the gray. Each
 * completion starts the next tween and flips visible. SetDefault restores white and kills the
 * tween, and disabling the object kills it too. The Color setter copies each new value to the
 * cached renderers.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class CustomizeChangeColor : MonoBehaviour
{
    public Tweener tween;
    public GameObject[] childs;

    [NonSerialized]
    private SpriteRenderer[] renderers;

    [SerializeField]
    private Color color = Color.white;

    private Color defaultColor = Color.white;
    private Color startColor = Color.white;
    /// <summary>
    /// 215 of 255 on each channel gives a light gray with full alpha.
    /// </summary>
    private Color endColor = new Color32(215, 215, 215, 255);

    private float duration = .3f;
    private float delayDuration = .05f;

    private bool visible;

    private Ease ease = Ease.Linear;

    public SpriteRenderer[] Renderers
    {
        get
        {
            if (renderers == null)
            {
                renderers = transform.GetComponentsInChildren<SpriteRenderer>();
            }
            return renderers;
        }
    }

    public Color Color
    {
        get
        {
            return color;
        }
        set
        {
            if (value != color)
            {
                color = value;
                OnColorChange();
            }
        }
    }

    public void Play()
    {
        childs = new GameObject[transform.childCount];
        for (int i = 0, cnt = childs.Length; i < cnt; i++)
        {
            childs[i] = transform.GetChild(i).gameObject;
        }
        DoAction();
    }

    public void SetDefault()
    {
        visible = false;

        // Set before Kill so the renderers are white even if the tween is stopped midway.
        Color = defaultColor;
        tween.Kill();
    }

    void ChangeColor(Color endColor)
    {
        // The parameter hides the endColor field, so this tweens to whichever color is passed in.
        tween = DOTween.To(() => Color, x => Color = x, endColor, duration);
        tween.SetEase(ease);
        tween.OnComplete(OnComplete);
        tween.Play();
    }

    void OnColorChange()
    {
        for (int i = 0, cnt = Renderers.Length; i < cnt; i++)
        {
            Renderers[i].color = color;
        }
    }

    public void DoAction()
    {
        ChangeColor(endColor);
    }

    /// <summary>
    /// visible starts false, so the first completion tweens to gray again, holding it for one
    /// duration; from then on white and gray alternate.
    /// </summary>
    private void OnComplete()
    {
        if(visible)
        {
            ChangeColor(startColor);
            tween.SetDelay(delayDuration);
            visible = false;
        }
        else
        {
            ChangeColor(endColor);
            tween.SetDelay(delayDuration);
            visible = true;
        }
    }

    private void OnDisable()
    {
        tween.Kill();
    }
}
