/*
 * Animates a dialogue character with DOTween. DoAction stops every running tween and starts the
 * move tween for the requested action; MakeActive and MakePassive also tween scale and colour and
 * set the canvas sorting order. Only the move tween is kept in LastTween, which IsActionPlaying
 * checks, while scale and colour tweens have their own fields so each can be replaced or killed.
 * ChangeCharacterImage swaps a character prefab instance under imagePrefabRoot.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using DG.Tweening;

public class TweenDialogueGameObject : BaseDialogueGameObject {
    #region inspector

    public RectTransform imagePrefabRoot;

    public Vector2 hiddenPosition;
    public Vector2 defaultPosition;
    public Vector2 activeDialoguePosition;
    public Vector2 passiveDialoguePosition;
    public Color activeColor;
    public Color passiveColor;
    public float showHideDuration;
    public float activePassiveDuration;
    public float passiveScale;

    #endregion

    #region private

    private RectTransform _rectTransform;
    private SkeletonGraphic _skeletonGraphic;

    private GameObject _goCharacterImage;

    #region Tween

    private RectTransform ThisRectTransform {
        get {
            return _rectTransform ?? (_rectTransform = transform as RectTransform);
        }
    }

    private SkeletonGraphic CharactersSkeletonGraphic {
        get {
            // Searches children on every access until a SkeletonGraphic is found. When none
            // exists, the colour tween is killed and null is returned, and ChangeColor then falls
            // back to an Image.
            if(_skeletonGraphic == null) {
                if((_skeletonGraphic = ThisRectTransform.GetComponentInChildren<SkeletonGraphic>()) == null) {
                    collorTween.Kill();
                }
            }

            return _skeletonGraphic;
        }
    }

    private Tween _lastTween;

    private Tween LastTween {
        get {
            return _lastTween;
        }
        // Assigning kills the previous tween, so at most one move tween set through this property
        // runs at a time.
        set {
            if(_lastTween != null) {
                _lastTween.Kill();
            }
            _lastTween = value;
        }
    }

    #endregion

    #endregion

    #region base overrided members

    public override void DoAction(DialogueObjectActionType actionType, string actionValue) {
        // Kills the move, scale and colour tweens first. An action type with no case yields null,
        // so LastTween stays empty and IsActionPlaying returns false.
        KillAllTweens();
        LastTween = GetTweenAction(actionType);
    }

    public override void ChangeCharacterImage(DialogueGameObjectSpriteType spriteType, GameObject prefab,
        bool isShowExplPoint) {
        // Only one character instance exists at a time; a null prefab just removes the current
        // one.
        if(_goCharacterImage != null) {
            Destroy(_goCharacterImage);
        }

        if(prefab == null) {
            return;
        }

        _goCharacterImage = Instantiate(prefab);

        if(_goCharacterImage != null) {
            // worldPositionStays false keeps the prefab's local layout relative to
            // imagePrefabRoot.
            _goCharacterImage.transform.SetParent(imagePrefabRoot, false);

            if(isShowExplPoint) {
                var components = _goCharacterImage.GetComponent<CharacterDialogueExplanationPoint>();
                if(components) {
                    components.Init();
                }
            }

            SetCharacterImageDirty();
        }
    }

    public override bool IsActionPlaying() {
        // Scale and colour tweens may still be running when this returns false, since only the
        // move tween counts.
        return LastTween != null && LastTween.IsPlaying();
    }

    #endregion

    #region Action

    private Tweener GetTweenAction(DialogueObjectActionType actionType) {
        switch(actionType) {
            case DialogueObjectActionType.Show:
                // Show resets the scale and snaps to hiddenPosition, so it always slides in from
                // the same place whatever a previous action left behind.
                ThisRectTransform.localScale = Vector3.one;
                ThisRectTransform.anchoredPosition = hiddenPosition;

                return MoveToPosition(defaultPosition, showHideDuration);

            case DialogueObjectActionType.Hide:
                return MoveToPosition(hiddenPosition, showHideDuration);

            case DialogueObjectActionType.MakeActive:
                Scale(1f, activePassiveDuration);
                ChangeSortingOrder(0);
                ChangeColor(activeColor);
                return MoveToPosition(activeDialoguePosition, activePassiveDuration);

            case DialogueObjectActionType.MakePassive:
                // A passive character gets sorting order -1, below the active one's 0, and shrinks
                // to passiveScale in x and y; for example, 0.8 gives 80%.
                ChangeSortingOrder(-1);
                Scale(passiveScale, activePassiveDuration);
                ChangeColor(passiveColor);
                return MoveToPosition(passiveDialoguePosition, activePassiveDuration);
        }

        return null;
    }

    #endregion

    #region Movement and Scale tween actions

    private Tweener MoveToPosition(Vector2 targetPosition, float tweenDuration) {
        // The getter is read when the tween starts, so the move begins from wherever the object
        // currently is.
        return DOTween.To(
            () => ThisRectTransform.anchoredPosition,
            x => ThisRectTransform.anchoredPosition = x,
            targetPosition,
            tweenDuration);
    }

    private Tween scaleTween;

    private void Scale(float scaleValue, float tweenDuration) {
        // Killing the old scale tween first keeps two scale tweens from writing localScale at the
        // same time.
        if(scaleTween != null) {
            scaleTween.Kill();
        }
        scaleTween = ThisRectTransform.DOScale(new Vector3(scaleValue, scaleValue, 1f), tweenDuration);
    }

    #endregion

    #region SkeletonGraphic

    private Tween collorTween;

    private void ChangeColor(Color endColor) {
        if(collorTween != null) {
            collorTween.Kill();
        }

        if(CharactersSkeletonGraphic != null) {
            // Colour always fades over a fixed 1 second, independent of activePassiveDuration.
            collorTween = DOTween.To(
                () => CharactersSkeletonGraphic.color,
                x => CharactersSkeletonGraphic.color = x,
                endColor,
                1f);
        } else {
            // GetComponentInChildren checks this object itself first, so an Image here is used
            // before any child's.
            var image = ThisRectTransform.GetComponentInChildren<Image>();
            if(image != null) {
                collorTween = DOTween.To(
                    () => image.color,
                    x => image.color = x,
                    endColor,
                    1f);
            }
        }
    }

    private void ChangeSortingOrder(int sortingOrder) {
        // Only a Canvas on this object is changed; without one, the sorting order is left alone.
        var canvas = ThisRectTransform.GetComponent<Canvas>();
        if(canvas != null) {
            canvas.sortingOrder = sortingOrder;
        }
    }

    private void SetCharacterImageDirty() {
        // The root ends up active either way, and its components receive OnEnable with the new
        // instance already in place.
        imagePrefabRoot.gameObject.SetActive(false);
        imagePrefabRoot.gameObject.SetActive(true);
    }

    #endregion

    private void OnDisable() {
        // Kills every tween so that none keeps writing to this object while it is disabled.
        KillAllTweens();
    }

    private void KillAllTweens() {
        // The fields are nulled after killing, so later checks such as IsActionPlaying see no
        // tween.
        if(LastTween != null) {
            LastTween.Kill();
            LastTween = null;
        }
        if(collorTween != null) {
            collorTween.Kill();
            collorTween = null;
        }
        if(scaleTween != null) {
            scaleTween.Kill();
            scaleTween = null;
        }
    }
}
