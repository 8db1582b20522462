/*
 * Card that folds to a square and unfolds to reveal accept and decline buttons. Awake records the
 * layout width as the unfolded width and the height as the folded width. Start finds the parent
 * UITurningPickGroup, which supplies durations and easing curves, so animated folding needs Start
 * to have run. SetFoldState either snaps or starts tween coroutines, and in both cases brings the
 * card to the front.
 */
using System.Collections;
using Assets.Scripts.Utilities;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UITurningPickElement : MonoBehaviour
{
    public Image panelBackground;
    public Image mainSprite;
    public Image glow;
    public Button button;
    public Button acceptButton;
    public Button declineButton;
    private float _foldedWidth;
    private float _unfoldedWidth;
    
    public RectTransform RectTransform { get; private set; }
    public UITurningPickGroup Group { get; private set; }
    public float UnfoldedWidth { get { return _unfoldedWidth; } }
    public float FoldedWidth { get { return _foldedWidth; } }

    protected virtual void Awake()
    {
        RectTransform = GetComponent<RectTransform>();
        // For example, a 300×100 rect unfolds to 300 wide and folds to 100, making a square.
        _unfoldedWidth = RectTransform.rect.width;
        _foldedWidth = RectTransform.rect.height;
    }

    protected virtual void Start()
    {
        Group = GetComponentInParent<UITurningPickGroup>();
    }

    public void SetFoldState(bool folded, bool instantly = false)
    {
        if (instantly)
        {
            RectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, folded ? _foldedWidth : _unfoldedWidth);
            acceptButton.gameObject.SetActive(!folded);
            declineButton.gameObject.SetActive(!folded);
            // A folded card hides the glow by zeroing its alpha rather than disabling it.
            glow.color = folded ? Color.white.SetAlpha(0f) : Color.white;
        }
        else
        {
            StartCoroutine(folded ? FoldRoutine() : UnfoldRoutine());
        }

        RectTransform.SetAsLastSibling();
    }

    public void SetButtonsInteractability(bool interactable)
    {
        button.interactable = interactable;
        acceptButton.interactable = interactable;
        declineButton.interactable = interactable;
    }

    private IEnumerator FoldRoutine()
    {
        RectTransform.DOSizeDelta(new Vector2(_foldedWidth, RectTransform.rect.height), Group.TransitionDuration)
            .SetEase(Group.PickPanelHide);
        acceptButton.transform.DOScale(Vector3.zero, 0.3f).SetEase(Group.AcceptButtonHide);
        declineButton.transform.DOScale(Vector3.zero, 0.3f).SetEase(Group.DeclineButtonHide);
        // These two blendable scales stack. The first returns the scale to one, and the second
        // adds up to one extra unit on x, shaped by the PickPanelHideExtraScale curve.
        transform.DOBlendableScaleBy(Vector3.one - transform.localScale, Group.TransitionDuration);
        transform.DOBlendableScaleBy(Vector3.right, Group.TransitionDuration).SetEase(Group.PickPanelHideExtraScale);
        // Nothing is awaited here; all fold tweens start at once.
        yield break;
    }

    private IEnumerator UnfoldRoutine()
    {
        // The buttons start at zero scale so they scale up into view instead of appearing at full
        // size.
        acceptButton.transform.localScale = Vector3.zero;
        declineButton.transform.localScale = Vector3.zero;
        acceptButton.gameObject.SetActive(true);
        declineButton.gameObject.SetActive(true);
        RectTransform.DOSizeDelta(new Vector2(_unfoldedWidth, RectTransform.rect.height), Group.TransitionDuration)
            .SetEase(Group.PickPanelShow);
        // The buttons wait half the transition, then scale in over 0.3 s. After that, the card's
        // own button is disabled and accept and decline become clickable.
        yield return new WaitForSeconds(Group.TransitionDuration / 2f);
        acceptButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Group.AcceptButtonShow);
        declineButton.transform.DOScale(Vector3.one, 0.3f).SetEase(Group.DeclineButtonShow);
        button.interactable = false;
        acceptButton.interactable = true;
        declineButton.interactable = true;
    }
}
