/*
 * Drives a gift reward on screen: clicking runs the open animation, spawns the product's UI under
 * spawnPosition, moves and grows it to showPosition, then flies it to a game window element and
 * destroys it. PlayAnimation chains these coroutines and exposes progress through IsPlaying. The
 * protected sequence field is shared by both send phases, and subclasses can override each phase.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class UIAnimatedProduct : MonoBehaviour
{
    public const string OPENED_GIFT_ANIMATION = "Opened";
    public const string OPEN_GIFT_ANIMATION = "Open";
    public const string CLOSE_GIFT_ANIMATION = "Close";

    public const float START_TWEEN_DURATION = 1f;
    public const float FLY_TO_POINT_DURATION = 0.666f;
    public const float FLY_TO_POINT_DELAY = 0.1f;

    public Animator animController;
    public GameObject showPosition;
    public GameObject spawnPosition;
    public Button giftButton;
    public UnityAction<UIAnimatedProduct> callback;

    public Products.Product Origin;
    [SerializeField]
    private UIBaseProduct gift;
    protected Sequence sequence;
    
    protected bool m_IsPlaying;
    
    public UIBaseProduct Gift { get { return gift; } }
    public bool IsPlaying { get { return m_IsPlaying; } }

    public void OnGiftClick()
    {
        StartCoroutine(PlayAnimation());
    }

    public IEnumerator PlayAnimation()
    {
        m_IsPlaying = true;
        yield return StartCoroutine(OpenGift());
        yield return StartCoroutine(SendGiftStart());
        // StartCoroutine runs SendGiftEnd up to its first yield at once, so sequence already holds
        // the flight tween when the wait below checks it, and the callback fires while the gift is
        // still flying.
        StartCoroutine(SendGiftEnd());
        EventHelper.SafeCall(callback, this);
        yield return new WaitUntil(() => !sequence.IsPlaying());
        m_IsPlaying = false;
    }

    public virtual IEnumerator SendGiftStart()
    {
        Spawn();
        // The gift starts at half size and reaches full scale as it arrives, both tweens running
        // together for one second.
        gift.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
        var startPath = new Vector3[2] {
            gift.transform.position,
            showPosition.transform.position,
        };

        Tween startTween = gift.transform.DOPath(startPath, START_TWEEN_DURATION);
        Tween scaleTween = gift.transform.DOScale(Vector3.one, START_TWEEN_DURATION);

        sequence = DOTween.Sequence();

        sequence.Join(startTween);
        sequence.Join(scaleTween);

        sequence.Play();
        yield return new WaitUntil(() => !sequence.IsPlaying());
    }

    public virtual IEnumerator SendGiftEnd()
    {
        sequence = DOTween.Sequence();

        sequence.OnComplete(() =>
        {
            // Destroying the gift makes the field compare equal to null under Unity's object
            // rules, so a later Spawn creates a fresh one.
            Destroy(gift.gameObject);
        });
        if (Origin.Source is Products.CurrencyPSource)
        {
            Products.CurrencyPSource currencySource = Origin.Source as Products.CurrencyPSource;
            Tween flyTween = gift.gameObject.FlyToPoint(showPosition, GameObjectExtensions.GetItemOnGameUI(currencySource.CurrencyType), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D)
                                                  .SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(flyTween);
        }
        else
        {
            // Every non-currency source, boosters included, flies to the mail notification
            // element.
            Tween flyTween = gift.gameObject.FlyToPoint(showPosition, GameObjectExtensions.GetItemOnGameUI(), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D)
                                      .SetDelay(FLY_TO_POINT_DELAY);
            sequence.Join(flyTween);
        }

        // The gift is reparented to the main UI controller before playing, so the flight no longer
        // moves with spawnPosition.
        gift.transform.SetParent(UIMainController.Instance.transform);
        sequence.Play();
        yield return new WaitUntil(()=>!sequence.IsPlaying());
    }

    public virtual IEnumerator OpenGift()
    {
        if (animController)
        {
            animController.Play(OPEN_GIFT_ANIMATION);
            // Waits for the length reported for layer 0's current state; without an animator the
            // coroutine ends at once.
            yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
        }
    }


    public virtual void CloseGift()
    {
        if (animController)
        {
            animController.Play(CLOSE_GIFT_ANIMATION);
            // Update(0) evaluates the animator immediately so the Close pose shows without waiting
            // for the next frame.
            animController.Update(0);
        }
    }

    public virtual void Spawn()
    {
        if (!gift)
        {
            gift = gameObject.InstantiateClone<UIBaseProduct>(Origin.Source.GetUI(),
                                                              spawnPosition.transform, Sibling.SetAsLastSibling);
            gift.Origin = Origin;
            gift.transform.localScale = Vector3.one;
            gift.transform.localEulerAngles = Vector3.one;
        }
    }

    public virtual void Clear()
    {
        if (gift)
        {
            DestroyObject(gift.gameObject);
            gift = null;
        }
    }
}
