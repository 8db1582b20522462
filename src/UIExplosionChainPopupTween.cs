/*
 * Popup that shows a localized chain text at pos, picks a random color gradient, pops the scale
 * up, holds, shrinks and fades out, then destroys itself when the sequence ends.
 */
using System;
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class UIExplosionChainPopupTween : UIElementBaseAnimation
{
    public Vector3 pos;
    public int length;
    public float[] scales;
    public TMP_ColorGradient[] colors;
    
    private bool _animate;
    private Sequence _seq;

    public override void ShowElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        _animate = true;

        var txt = GetComponentInChildren<TMP_Text>();
        txt.text = Language.Get("BoomX" + length, "Match3");
        // The text's color is captured before being cleared so the fade-in can return to it.
        var color = txt.color;
        pos.z = 0;
        // A previous sequence is killed so a re-shown popup does not run two at once.
        if (_seq != null)
            _seq.Kill();
        var r = Random.Range(0, colors.Length);
        txt.colorGradientPreset = colors[r];
        txt.color = Color.clear;
        transform.position = pos;
        transform.localScale = Vector3.one * 0.5f;

        _seq = DOTween.Sequence();
        // scales is indexed by length, so it needs more than length entries; the sequence lasts
        // 0.1 + 0.5 + 0.2 = 0.8 seconds.
        _seq.Append(transform.DOScale(scales[length], 0.1f));
        _seq.Join(txt.DOColor(color, 0.1f));
        _seq.AppendInterval(0.5f);
        _seq.Append(transform.DOScale(0.9f, 0.2f));
        _seq.Join(txt.DOColor(Color.clear, 0.2f));
        Destroy(gameObject, _seq.Duration(true));
    }

    public override void HideElement(UIAnimationMode mode = UIAnimationMode.Default)
    {
        Destroy(gameObject);
    }
    
    public override bool IsAnimationPlaying()
    {
        return _animate;
    }
    
    private void OnDestroy()
    {
        if (_seq != null)
            _seq.Kill();
    }
}
