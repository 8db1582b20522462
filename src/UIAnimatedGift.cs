/*
 * Plays a gift-opening sequence when the gift is clicked. The Animator runs the open clip, then a
 * copy of the gift's prefab is spawned and tweened to the show point. The copy then flies to a UI
 * target and is destroyed. The steps are coroutines chained on this component and share the
 * spawned copy through the gift field, so SendGiftEnd needs SendGiftStart to have run first.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using DG.Tweening;
using Gifts;

public class UIAnimatedGift : MonoBehaviour
{
	public Animator animController;
	public GameObject showPosition;
	public GameObject spawnPosition;
	public Button giftButton;
	public UnityAction<UIAnimatedGift> callback;

	public GiftNode Origin;

	public UIBaseGift gift;

	public const float START_TWEEN_DURATION = 1f;
	public const float FLY_TO_POINT_DURATION = 0.666f;
	public const float FLY_TO_POINT_DELAY = 0.1f;

	public const string OPEN_GIFT_ANIMATION = "Open";
	public const string CLOSE_GIFT_ANIMATION = "Close";

	public void OnGiftClick()
	{
		StartCoroutine(PlayAnimation());
	}

	public IEnumerator PlayAnimation()
	{
		yield return StartCoroutine(OpenGift());
		yield return StartCoroutine(SendGiftStart());
		// This coroutine is started without being awaited, so the callback below fires while the
		// fly-out tween is still playing.
		StartCoroutine(SendGiftEnd());
		callback(this);
	}

	public virtual IEnumerator SendGiftStart()
	{
		gift = gameObject.InstantiateClone(Origin.GetPrefab(), spawnPosition.transform, Sibling.SetAsLastSibling);
		gift.Origin = Origin;

		Vector3[] startPath = new Vector3[] { gift.transform.position, showPosition.transform.position };
		Tween startTween = gift.transform.DOPath(startPath, START_TWEEN_DURATION, PathType.Linear);

		Sequence sequence = DOTween.Sequence()
			.Join(startTween);
		sequence.Play();
		yield return new WaitUntil(() => !sequence.IsPlaying());
	}

	public virtual IEnumerator SendGiftEnd()
	{
		Sequence sequence = DOTween.Sequence().OnComplete(() =>
		{
			Destroy(gift.gameObject);
		});

		// Currency gifts fly to the on-screen item for their currency type, and every other gift
		// flies to a general UI item.
		if (Origin is ICurrencyGift)
		{
			ICurrencyGift currencyGift = (ICurrencyGift)Origin;
			Tween elementTween = gift.gameObject.FlyToPoint(showPosition, currencyGift.ValueType.GetItemOnGameUI(), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D)
				.SetDelay(FLY_TO_POINT_DELAY);
			sequence.Join(elementTween);
		}
		else
		{
			Tween elementTween = gift.gameObject.FlyToPoint(showPosition, GameObjectExtensions.GetItemOnGameUI(), FLY_TO_POINT_DURATION, PathType.CatmullRom, PathMode.Full3D)
				.SetDelay(FLY_TO_POINT_DELAY);
			sequence.Join(elementTween);
		}
		// The copy is moved under the main UI controller before the tween plays, which detaches it
		// from spawnPosition.
		gift.transform.SetParent(UIMainController.Instance.transform);
		sequence.Play();

		yield return new WaitUntil(() => !sequence.IsPlaying());
	}

	public virtual IEnumerator OpenGift()
	{
		animController.Play(OPEN_GIFT_ANIMATION);
		yield return new WaitForSeconds(animController.GetCurrentAnimatorStateInfo(0).length);
	}

	public virtual void CloseGift()
	{
		animController.Play(CLOSE_GIFT_ANIMATION);
		// Update(0) applies the Play call at once, so the close state takes effect before the next
		// frame.
		animController.Update(0);

	}
}
