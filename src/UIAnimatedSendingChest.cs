/*
 * Plays Animator triggers for open and close and waits on them before running the base chest
 * behaviour, and replaces the base reward send with a card presentation. SendRewards clones each
 * product onto a card, shows the cards, then waits until waitTime runs out or isForceCompleteSend
 * is set. After that it flies the products away, either each to its anchor through
 * productFlyHelper or to the HUD through the reward displayer. The flags isOpening, isClosing and
 * isSending are shared by the coroutines: open and close do nothing while sending. OnEnable keeps
 * the skeleton transparent for animOffset seconds and then resets every flag.
 */
using System.Collections;
using System.Collections.Generic;
using CustomTween;
using DG.Tweening;
using UnityEngine;
using Spine.Unity;
using System;

public class UIAnimatedSendingChest : UISendingChest
{
	/// <summary>
	/// Fixed wait after the open trigger before base.Open runs; close instead waits on the length
	/// of the animator's current state.
	/// </summary>
	public float openDuration = 1f;
	public float showDuration = 1f;
	
	public string openTrigger = "open";
	public string closeTrigger = "close";
	public string showTrigger = "show";
	public string hideTrigger = "hide";
	
	public string productsCountParam = "productsCount";
	public string tweenHideId = "Hide";
	
	public enum FlyAnimationType
	{
		Default,
		HUD_Destination
	}

	public FlyAnimationType flyAnimationType = FlyAnimationType.Default;
	
	public Animator animator;
	public SkeletonAnimatorGraphic skeletonGraphic;

	public string defaultSkinName;
	public string specialSkinName;

	public DOTweenHelper productFlyHelper;
	public Animator cardAnimator;
	
	/// <summary>
	/// Indexed by product position, since SendRewards reads cards[i] for each product, so this list
	/// needs at least as many cards as there are products.
	/// </summary>
	public List<UIAnimatedCard> cards = new List<UIAnimatedCard>(); 
	
	private bool isOpening;
	private bool isClosing;

	/// <summary>
	/// Set from outside, by the popup's back-click callback, to end the wait while products are
	/// shown; cleared when the send finishes and on enable.
	/// </summary>
	public bool isForceCompleteSend;
	
	private bool isSending;
	
	/// <summary>
	/// animOffset is the time in seconds the skeleton stays invisible after enable. waitTime is the
	/// longest time the cards stay shown before the products fly off.
	/// </summary>
	public float animOffset;
	public float waitTime;

	public event Action<UIChest> OnProductsShown;
	
	private void OnEnable()
	{
		if (animator && skeletonGraphic)
		{
			StartCoroutine (ActivateColor());
		}
        }

	/// <summary>
	/// Zeroes the alpha, waits animOffset, restores white and only then enables the animator, so
	/// the first animated frame is the visible one. A chest that was disabled mid-animation comes
	/// back with every flag cleared.
	/// </summary>
	private IEnumerator ActivateColor()
	{
		Color color = Color.white;

		skeletonGraphic.color = new Color(color.r, color.g, color.b, 0);
		yield return new WaitForSeconds(animOffset);
		skeletonGraphic.color = color;
		
		animator.enabled = true;
		
		isOpening = false;
		isClosing = false;
		isSending = false;
		isForceCompleteSend = false;
	}
	
	/// <summary>
	/// Turning the animator off here leaves ActivateColor as the only place that turns it back on
	/// after the fade delay.
	/// </summary>
	private void OnDisable()
	{
		if (animator && skeletonGraphic)
		{
			animator.enabled = false;
		}
	}

	public override void Open()
	{
		HUDController.HideAlice();
		
		// isOpening is passed as a snapshot of its value, and the lambda writes changes back to
		// the field.
		StartCoroutine(WaitOpenAnimationRoutine(openTrigger, openDuration, base.Open, isOpening, x=> isOpening = x));
	}

	/// <summary>
	/// Does nothing at all, and never calls the action, when there is no animator, the state is
	/// already set or a send is running. Without an animator, base.Open is therefore never reached.
	/// </summary>
	private IEnumerator WaitOpenAnimationRoutine(string trigger, float duration, Action action, bool state, Action<bool> stateSetter)
	{
		if (animator && !state && !isSending)
		{
			animator.SetTrigger(trigger);
			stateSetter.SafeCall(true);
			
			yield return new WaitForSeconds(duration);
			
			action.SafeCall();
			stateSetter.SafeCall(false);
		}
	}

	public override void Close()
	{
		StartCoroutine(WaitCloseAnimationRoutine(closeTrigger, base.Close, isClosing, x=> isClosing = x));
	}

	private IEnumerator WaitCloseAnimationRoutine(string trigger, Action action, bool state, Action<bool> stateSetter)
	{
		if (animator && !state && !isSending)
		{
			animator.SetTrigger(trigger);
			stateSetter.SafeCall(true);

			// Gives the animator a frame to process the trigger before the length of its current
			// state is read.
			yield return new WaitForEndOfFrame();
			
            // The wait is the state length divided by its speed multiplier. For example, a length
            // of 1.2 with a multiplier of 2 gives 0.6 s.
            yield return new WaitForSeconds(animator.GetCurrentAnimatorStateInfo(0).length / animator.GetCurrentAnimatorStateInfo(0).speedMultiplier);
            action.SafeCall();
            stateSetter.SafeCall(false);
		}
	}

    public override void SendRewards()
    {
        StartCoroutine(WaitSendRoutine(isSending, (x) => { isSending = x; }));
    }

    /// <summary>
    /// `state` is read once, when the routine starts, so a second SendRewards call while isSending
    /// is true returns at once.
    /// </summary>
    private IEnumerator WaitSendRoutine(bool state, System.Action<bool> stateSetter)
    {
        if (!state)
        {
	        // Set before anything else so that Open or Close routines started during the send skip
	        // their actions.
	        stateSetter.SafeCall(true);
	        List<RewardDisplayer.BoosterStartAndTarget> boostersStartAndTargets =
		        new List<RewardDisplayer.BoosterStartAndTarget>();
			for (int i = 0; i < m_Products.Count; i++)
            {
                UIAnimatedCard card = cards[i];
				UIBaseProduct uiProduct = InstantiateClone(m_Products[i].Source.GetUI(), card.uiProductRoot, Sibling.SetAsLastSibling, true);
	            // Products sit on the "HorseEvent" layer while shown on cards and are moved back
	            // to "UI" before they fly.
	            uiProduct.gameObject.layer = LayerMask.NameToLayer("HorseEvent");
				uiProduct.transform.localPosition = Vector3.zero;
				uiProduct.transform.localScale = Vector3.one;
				uiProduct.Origin = m_Products[i];
                
                card.Init(uiProduct);
                
				m_UIProducts.Add(uiProduct);
				// For sources that are not BoosterSource, the `as` cast yields null and reading
				// BoosterType throws. The empty catch then skips them, so only booster products
				// get a HUD flight entry.
				try
				{
					boostersStartAndTargets.Add(new RewardDisplayer.BoosterStartAndTarget(
						(m_Products[i].Source as Products.BoosterSource).BoosterType,
						MonoSingleton<HUDController>.Instance.HeartsPanel.transform,
						uiProduct.transform));  
				}
				catch {}
            }
			
			if (cardAnimator)
			{
				// Passes the product count to the card animator before the show trigger fires.
				cardAnimator.SetInteger(productsCountParam, m_Products.Count);
				cardAnimator.SetTrigger(showTrigger);

				yield return new WaitForEndOfFrame();
					
				// After one frame, waits for the length of whatever state the card animator is in.
				yield return new WaitForSeconds(cardAnimator.GetCurrentAnimatorStateInfo(0).length);
			}
			
			OnProductsShown.SafeCall(this);
			
			// Adds deltaTime each frame. With waitTime 3 this ends after about 3 s, or on the
			// first frame after isForceCompleteSend becomes true.
			float time = 0f;
			yield return new WaitUntil(() => { time += Time.deltaTime; return time >= waitTime || isForceCompleteSend; });

			
			if (cardAnimator)
			{
				cardAnimator.SetTrigger(hideTrigger);
			}
			
			// Replaces the inherited sequence field, so the base send's sequence is no longer
			// referenced here.
			sequence = DOTween.Sequence();
			RewardDisplayer rewardDisplayer = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
			
			for (int i = 0; i < m_UIProducts.Count; i++)
			{
				UIChestProduct uiProduct = m_UIProducts[i] as UIChestProduct;

				uiProduct.transform.localPosition = Vector3.zero;
				uiProduct.transform.localScale = Vector3.one;
                uiProduct.gameObject.layer = LayerMask.NameToLayer("UI");
				
				switch (flyAnimationType)
				{
					case FlyAnimationType.Default:
						// Flies the product from where it sits to the anchor found by its
						// endPointId, fading its canvas group. When the flight completes, the
						// product is removed from m_UIProducts and destroyed.
						Tween flyTween = productFlyHelper.Play(uiProduct.transform, uiProduct.transform.position,
							UIMainController.Instance.anchorController.GetPosition(uiProduct.endPointId), tweenHideId,
							canvasGroupTarget: uiProduct.canvasGroup);
						flyTween.OnComplete(() =>
							{
								m_UIProducts.Remove(uiProduct);
								Destroy(uiProduct.gameObject);
							});

						sequence.Join(flyTween);

						// The send is treated as finished as soon as the shared sequence starts,
						// while products are still flying. The sending flag is cleared before
						// Close because the close routine skips itself while isSending is true.
						void OnStart()
						{
							stateSetter.SafeCall(false);

							CompleteSend();
							Close();

							isForceCompleteSend = false;
						}

						sequence.OnStart(OnStart).Play();
						break;
					case FlyAnimationType.HUD_Destination:
						// Only a product named "InfinityLives" gets its own HUD flight here;
						// booster products are flown by the batch call below.
						if (m_Products[i].Source.ProductName == "InfinityLives")
						{
							rewardDisplayer.SendInfinityLivesToHUD(uiProduct.transform, MonoSingleton<HUDController>.Instance.HeartsPanel.transform);
						}
						break;
				}
			}

			// In HUD mode the send completes and closing starts at once. The reward displayer then
			// flies the collected boosters, and its callback destroys every remaining UI product
			// and clears the list.
			if (flyAnimationType == FlyAnimationType.HUD_Destination)
            {
	            stateSetter.SafeCall(false);

	            CompleteSend();
	            Close();

	            isForceCompleteSend = false;
				
                rewardDisplayer.SendMultipleBoosters(boostersStartAndTargets, () =>
                {
	                m_UIProducts.ForEach(UIProduct_One =>
	                {
			                Destroy(UIProduct_One.gameObject);
	                });
	                m_UIProducts.Clear();
                });
            }
        }
    }
}
