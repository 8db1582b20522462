using UnityEngine;
using Xunit;

public class UIFrameworkTests
{
    /// <summary>
    /// A window element slides out and back through UITweenMoveAnimation: its tween runs over the
    /// frames of its duration and ends at the hidden, then the shown position.
    /// </summary>
    [Fact]
    public void TweenMoveAnimationHidesAndShowsItsElementOverFrames()
    {
        Host.Reset();
        var go = new GameObject("Panel", typeof(RectTransform));
        var rect = (RectTransform)go.transform;
        rect.anchoredPosition = new Vector2(10f, 20f);
        var animation = go.AddComponent<UITweenMoveAnimation>();
        animation.toPosition = new Vector2(10f, -300f);
        animation.duration = 0.5f;

        bool hidden = false;
        animation.HideElement();
        animation.OnLastTweenComplete += () => hidden = true;
        Host.RunFrames(10);
        Assert.True(animation.IsAnimationPlaying());
        Assert.True(rect.anchoredPosition.y < 20f && rect.anchoredPosition.y > -300f);

        Host.RunFrames(30);
        Assert.True(hidden);
        Assert.False(animation.IsAnimationPlaying());
        Assert.Equal(new Vector2(10f, -300f), rect.anchoredPosition);

        animation.ShowElement(UIAnimationMode.Immediate);
        Assert.Equal(new Vector2(10f, 20f), rect.anchoredPosition);
        Host.Reset();
    }
}
