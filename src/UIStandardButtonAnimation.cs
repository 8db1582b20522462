/*
 * Adds a squash on press, an optional fade on click and an optional endless twitch loop to a
 * Button on the same object. Awake hooks the press animation to onClick and starts the twitch loop
 * when PeriodicTwitching is set; Twitching lets other code switch the loop on and off.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UIStandardButtonAnimation : MonoBehaviour
{
    public bool PeriodicTwitching;
    public TweenSet TwitchingSet;

    public Vector2 OverridePressScale = Vector2.zero;
    /// <summary>
    /// The Vector3 converts to Vector2, dropping z.
    /// </summary>
    public Vector2 TwitchingScale = new Vector3(-0.03f, 0.02f);
    public bool FadeOnClick = true;
    public float TwitchingInterval = 7f;

    private Button _button;
    private Sequence _twitchingSeq;

    private Vector2 ActualPressScale
    {
        get
        {
            // A zero override means none is set, and the built-in squash is used instead.
            return OverridePressScale != Vector2.zero ? OverridePressScale : new Vector2(-0.075f, -0.2f);
        }
    }


    private void Awake()
    {
        _button = GetComponent<Button>();
        _button.onClick.AddListener(AnimatePress);

        if (PeriodicTwitching)
        {
            StartPeriodicTwitch();
        }
    }

    public void AnimatePress()
    {
        var scale = ActualPressScale;
        // Relative scaling that yoyos twice returns the button to its starting scale, so it can
        // blend with other scale tweens.
        transform.DOBlendableScaleBy(scale, 0.1f)
            .SetLoops(2, LoopType.Yoyo)
            .SetEase(Ease.InOutSine);

        if (FadeOnClick)
        {
            // Completing any running tween on the image first makes a quick second click start its
            // fade from full alpha, not from a half-faded state.
            _button.image.DOComplete();
            _button.image.DOFade(0.5f, 0.2f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.InOutSine);
        }
    }

    public void StartPeriodicTwitch(bool forceRestart = false)
    {
        // A running loop is kept unless forceRestart is true; Kill(true) completes it first so the
        // button settles at its end state.
        if (_twitchingSeq != null)
        {
            if (!forceRestart)
                return;

            _twitchingSeq.Kill(true);
            _twitchingSeq = null;
        }

        var seq = DOTween.Sequence();
        if (TwitchingSet != null)
        {
            seq.Append(TwitchingSet.Apply(transform));
        }
        else
        {
            seq.Append(transform.DOBlendableScaleBy(TwitchingScale, 0.3f)
                .SetLoops(2, LoopType.Yoyo)
                .SetEase(Ease.InOutSine));
        }
        // The interval is prepended and the whole sequence repeats forever, so each twitch comes
        // after TwitchingInterval seconds, the first one too.
        seq.PrependInterval(TwitchingInterval);
        seq.SetLoops(-1);
        _twitchingSeq = seq;
    }

    public void StopPeriodicTwitching()
    {
        if (_twitchingSeq == null)
            return;

        _twitchingSeq.Kill(true);
        _twitchingSeq = null;
    }

    public void Twitching(bool twitching)
    {
        if (twitching)
        {
            StartPeriodicTwitch();
        }
        else
        {
            StopPeriodicTwitching();
        }
    }
}
