/*
 * Child item that tweens a Scale value to endScale with DOTween, after an optional delay and with
 * a chosen ease. Each change of Scale rescales every child with a factor that grows with its
 * index. On completion it sets the object's active state to the value last passed to SetSkin.
 */
using UnityEngine;
using DG.Tweening;

public class BuildingSkinScaleChildItem : BuildingSkinChildItem
{
    [Tooltip("Set the end scale value")]
    public float endScale;
    [Tooltip("Set the duration of animation")]
    public float duration;
    [Tooltip("Set the delay duration of animation")]
    public float delayDuration;
    bool _value;

    public Ease ease = Ease.Linear;

    float scale = 1f;
    /// <summary>
    /// The setter runs OnScaleChange only when the value actually changes.
    /// </summary>
    public float Scale
    {
        get { return scale; }
        set
        {
            if (scale != value)
            {
                scale = value;

                OnScaleChange();
            }
        }
    }

    void Start()
    {
        // Caches the direct children at Start; children added later are not scaled.
        childs = new GameObject[transform.childCount];

        for (int i = 0, l = childs.Length; i < l; i++)
        {
            childs[i] = transform.GetChild(i).gameObject;
        }
    }

    public override void SetSkin(bool value, BuildingTransitionType type = BuildingTransitionType.None)
    {
        _value = value;

        // Tweens from the current Scale to endScale, then calls OnComplete.
        DOTween.To(() => Scale, x => Scale = x, endScale, duration).SetDelay(delayDuration).OnComplete(OnComplete).Play();
    }

    void OnScaleChange()
    {
        for (int i = 0, l = childs.Length; i < l; i++)
        {
            // Child i of l gets scale*(1+i/l) on x and y and keeps its z. Example: 3 children at
            // scale 2 get 2, 2.67 and 3.33.
            childs[i].transform.localScale = new Vector3(scale * (1f + (float)i / l), scale * (1f + (float)i / l), childs[i].transform.localScale.z);
        }
    }

    public override void OnComplete()
    {
        gameObject.SetActive(_value);
    }
}
