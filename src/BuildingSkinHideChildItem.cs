/*
 * Fades all child SpriteRenderers together by tweening a single Color property whose setter copies
 * the value to every cached renderer. SetSkin activates the object and picks a target alpha: from
 * the alpha field, or from the requested state when dependentWithState is set. It then fades after
 * delayDuration, and on completion sets the active state to the requested value. Start rebuilds
 * childs from the direct children, and OnDestroy kills a pending tween.
 */
using DG.Tweening;
using System;
using UnityEngine;

public class BuildingSkinHideChildItem : BuildingSkinChildItem
{
    public enum Visible
    {
        notVisible = 0,
        visible = 1
    }

    [NonSerialized]
    private SpriteRenderer[] renderers;

    [SerializeField]
    private Color color;

    [Tooltip("If state true - visible, else nonVisible")]
    public bool dependentWithState;
    [Tooltip("Set whether show or hide childs")]
    public Visible alpha;
    [Tooltip("Set the duration of animation")]
    public float duration = 1f;
    [Tooltip("Set the delay duration of animation")]
    public float delayDuration = 1f;

    public Ease ease = Ease.Linear;

    protected bool _value;

    public SpriteRenderer[] Renderers
    {
        get
        {
            if (renderers == null)
            {
                // Cached on first use and never refreshed; GetComponentsInChildren without
                // includeInactive also takes this object's own renderer and skips renderers on
                // inactive children.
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
            // Renderers are updated only when the color actually changes.
            if (value != color)
            {
                color = value;
                OnColorChange();
            }
        }
    }

    void Start()
    {
        // Replaces any list set in the Inspector with the current direct children.
        childs = new GameObject[transform.childCount];
        for (int i = 0, cnt = childs.Length; i < cnt; i++)
        {
            childs[i] = transform.GetChild(i).gameObject;
        }
    }

    private void OnDestroy()
    {
        if (tween != null)
        {
            tween.Kill();
        }
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        _value = value;
        // Activated first so a fade-out is visible; OnComplete deactivates it afterwards when
        // value is false.
        gameObject.SetActive(true);
        int visible = (int)alpha;
        if (dependentWithState)
        {
            // The start alpha is the opposite of the target: true fades from 0 to 1 and false from
            // 1 to 0.
            visible = value ? (int)Visible.visible : (int)Visible.notVisible;
            var color = this.color;
            color.a = value ? (int)Visible.notVisible : (int)Visible.visible;
            Color = color;
        }
        // Pushes the color even when the setter skipped it because the value was unchanged.
        OnColorChange();
        // ToAlpha changes only alpha, so the RGB comes from the serialized color.
        tween = DOTween.ToAlpha(() => Color, x => Color = x, visible, duration)
            .SetEase(ease)
            .SetDelay(delayDuration)
            .OnComplete(OnComplete);

        tween.Play();
    }

    void OnColorChange()
    {
        for (int i = 0, cnt = Renderers.Length; i < cnt; i++)
        {
            if (Renderers[i] != null)
            {
                Renderers[i].color = Color;
            }
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
    }
}
