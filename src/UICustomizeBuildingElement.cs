/*
 * Pickable skin card for customizing a building. SetSkin loads the skin's sprite from the
 * commonresources asset bundle. ShowHint and HideHint slide the hint panel between its starting
 * position and a point 120 units below, timed by the parent group's TransitionDuration.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UICustomizeBuildingElement : UITurningPickElement, IPoolableObject
{
    public UICustomizeBuildingHint Hint;
    public GameObject HandHint;
    public Image activeSkin;
    private Vector2? _hintShownPos;
    private Vector2? _hintHiddenPos;

    public BuildingSkinOption SkinOption { get; private set; }

    public void SetSkin(BuildingSkinOption skinOption)
    {
        SkinOption = skinOption;
        mainSprite.sprite = AssetBundlesLoader.Instance.GetResourceAsset<Sprite>("commonresources", "Customization", SkinOption.UISprite, "png", true);
    }

    public void ShowHint(bool freeCustomization)
    {
        // The first show or hide records the hint's current anchored position as its shown
        // position, so the panel must be in its visible spot at that moment.
        if (_hintShownPos == null)
        {
            InitHintPos();
        }

        Hint.gameObject.SetActive(true);
        Hint.ShowHint(this, freeCustomization);
        Hint.RectTransform.DOAnchorPos(_hintShownPos.Value, Group.TransitionDuration).SetEase(Ease.OutBack);
    }

    public void HideHint(bool instantly = false)
    {
        if (_hintHiddenPos == null)
        {
            InitHintPos();
        }

        if (instantly)
        {
            Hint.gameObject.SetActive(false);
            if (_hintHiddenPos != null) Hint.RectTransform.anchoredPosition = _hintHiddenPos.Value;
        }
        else
        {
            // The hint is deactivated only after the slide down completes.
            Hint.RectTransform.DOAnchorPos(_hintHiddenPos.Value, Group.TransitionDuration).SetEase(Ease.OutCirc).OnComplete(() =>
            {
                Hint.gameObject.SetActive(false);
            });
        }
    }

    public void Reset()
    {
    }

    public void InitPool()
    {
    }

    private void InitHintPos()
    {
        _hintShownPos = Hint.RectTransform.anchoredPosition;
        // For example, a hint shown at (0, 40) gets a hidden position of (0, -80).
        _hintHiddenPos = _hintShownPos + Vector2.down * 120f;
    }
}
