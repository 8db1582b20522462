/*
 * Level-complete popup. Opening hides the HUD and runs OpeningRoutine, which resets every part,
 * fades in the background and title, then shows rewards chosen by Match2Type: Safe shows a key,
 * plus coins if coin rewards exist; Event shows only coins; any other type shows a horseshoe and
 * coins. HUD currency labels are first set back by the earned amounts, and are counted back up to
 * the true totals when Continue is pressed. ContinueRoutine plays the exit animation, stops
 * running coroutines and tweens, and then either opens the booster-unlocked popup or quits the
 * level. _continuePressed stops a second press until the window opens again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core;
using Assets.Scripts.UI.Utils;
using Assets.Scripts.Utilities;
using DG.Tweening;
using Match3Engine;
using Match3Level;
using Spine;
using Spine.Unity;
using TMPro;
using Tournaments.UI;
using LineEvent;
using UnityEngine;
using UnityEngine.UI;
using AnimationState = Spine.AnimationState;

public class UILevelCompleteWindow : UIBaseWindow
{
	/// <summary>
	/// Rewards from SetData. Only the Safe branch of OpeningRoutine reads them.
	/// </summary>
	protected List<LevelReward> rewardsData = new List<LevelReward>();

	protected List<UICurrencyItem> uiRewardsData = new List<UICurrencyItem>();

	public TMP_Text LevelNum;

	[SerializeField]
	private GameObject infoButton;

	[SerializeField]
	private GameObject tournamentMultiplier;

	[SerializeField]
	private GameObject coinsMultiplier;

	/// <summary>
	/// Coins earned, shown on the window, and subtracted from the HUD total until the fly-in
	/// animation.
	/// </summary>
	private int _coinsCount;

	private int _starsCount;

	private bool _progressApplied;

	/// <summary>
	/// Blocks repeat Continue presses, including the escape key, until StartOpening or an EditMode
	/// run resets it.
	/// </summary>
	private bool _continuePressed;

	[Header("Animation")]
	public LocalizedAnimatedTextShell CompleteText;

	public Transform BushesRoot;
	public CanvasGroup HorseshoeHighlightGroup;
	public CanvasGroup KeyHighlightGroup;
	public Image HorseshoeImage;
	public Image KeyImage;
	public UIAppearingElement HorseshoeElement;
	public UIAppearingElement KeyElement;
	public UIAppearingElement ContinueButtonElement;
	public UIAppearingElement CoinIconElement;
	public UIAppearingElement CoinsNumberElement;
	public TMP_Text CurrencyNumberText;
	public UIAppearingElement KatieElement;
	public OpeningTweeningSettings OpeningTweening;
	public SkeletonGraphic HorseshoeFlySkeleton;
	public SkeletonGraphic KeyFlySkeleton;
	public ParticleSystem ConfettiBlast;
	public ParticleSystem CoinJump;
	public ParticleSystem CoinFlyIn;
	public ParticleSystem MovingCoin;

	public Image Background;

	public Button ContinueButton;

	public GameObject TournamentScoreboard;

	public GameObject mainFrame;

	public RectTransform anchorLineEvent;

	public RectTransform anchorCentre;

	public Transform mainPivot;

	public RectTransform keyRoot;

	public RectTransform coinsRoot;

	public RectTransform horseshoeRoot;

	private Coroutine _openingCoroutine;

	[Header("Testing")]
	public bool TestAutoContinue;

	public Transform TestHorseshoeFlyTarget;

	public bool EditMode;

	public List<UIAppearingElement> BushElements;

	/// <summary>
	/// Background colour as authored, taken once in CreateWindow. It is the fade-in target and the
	/// base for the fade-out.
	/// </summary>
	private Color _bgColor;

	/// <summary>
	/// Seconds waited after the reward exit animation before the title, frame, bushes and character
	/// disappear.
	/// </summary>
	[Range(0, 3)] [SerializeField]
	private float disapearingDelay = 0.7f;

	/// <summary>
	/// Killed without completing and set to null once ContinueRoutine ends.
	/// </summary>
	private List<Tween> _startedTweens = new List<Tween>();

	private void OnEnable()
	{
		infoButton.SetActive(MonoSingleton<GameController>.Instance.TournamentsActive);
		tournamentMultiplier.SetActive(MonoSingleton<GameController>.Instance.IsBuffActive(BuffType.Tournaments));
		coinsMultiplier.SetActive(MonoSingleton<GameController>.Instance.IsBuffActive(BuffType.MainLevels));
		// In EditMode the sequence starts on enable, so it can be previewed without OpenWindow.
		if (EditMode)
		{
			StartOpening();
		}
	}

	protected override void CreateWindow()
	{
		base.CreateWindow();
		InitForAnimation();
	}

	public override void OpenWindow()
	{
		base.OpenWindow();
		StartOpening();
	}

	private void StartOpening()
	{
		if (MonoSingleton<HUDController>.Instance != null)
		{
			HUDController.HideHUD();
			HUDController.ShowAlice(true, "Like_start");
			HUDController.DisableButtons(true);
		}
		// A restarted opening stops the running one first, so two sequences never drive the same
		// elements.
		if (_openingCoroutine != null)
		{
			StopCoroutine(_openingCoroutine);
		}
		_openingCoroutine = StartCoroutine(OpeningRoutine());
		_continuePressed = false;
	}

	public void SetData(List<LevelReward> rewardsData, int levelNum, int bonus1count, int bonus2count, bool timerLevel = false)
	{
		this.rewardsData = rewardsData;
		// Only the coin sum is kept, e.g. bonus counts 20 and 5 give 25 coins. The level number
		// and timer flag do not affect this window.
		_coinsCount = bonus1count + bonus2count;
	}

	public void ButtonContinueAction()
	{
		if (_continuePressed)
		{
			return;
		}
		_continuePressed = true;
		infoButton.SetActive(false);
		OpeningTweening.ContinueButtonClickSet.Apply(ContinueButton.transform);
		StartCoroutine(ContinueRoutine());
		// Tutorial analytics are sent only for Classic levels numbered below 14.
		if (RanchoBlastAnalytics.RanchoBlastAnalyticsController.HasInstance && LevelLoadController.HasInstance && LevelLoadController.Match2Type == Match2Type.Classic && LevelLoadController.LoadedLevelNum < 14)
		{
			RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW($"level_{LevelLoadController.LoadedLevelNum}_finish");
		}
	}

	private void LoadGarden(PopupCallbackParameters obj)
	{
		MonoSingleton<GameController>.Instance.QuitMatch3Level(false);
	}

	public override void TryCloseWindowByEscapeButton()
	{
		// Escape goes through the same Continue path and guard.
		OnClickEscapeButton(ButtonContinueAction);
	}

	public override void RefreshState(bool forseDisable)
	{
		base.RefreshState(forseDisable);
		LineEventItem lineEvent = MonoSingleton<GameController>.Instance.EventController.GetByKey("LineEvent") as LineEventItem;
		// The window moves to the line-event anchor only when the event exists, has an active
		// available part, has not ended, and is not forced off. Otherwise it is centred.
		bool lineEventActive = lineEvent != null && lineEvent.GetActivePart() != null && lineEvent.GetActivePart().IsAvailable && !lineEvent.IsEventEnd() && !forseDisable;
		mainPivot.position = ((!lineEventActive) ? anchorCentre.position : anchorLineEvent.position);
	}

	private IEnumerator ContinueRoutine()
	{
		// EditMode plays the exit animation without waiting and allows another press, leaving the
		// window open.
		if (EditMode)
		{
			StartCoroutine(ContinueAnimationRoutine());
			_continuePressed = false;
			yield break;
		}
		yield return StartCoroutine(ContinueAnimationRoutine());
		yield return new WaitForSeconds(1f);
		if (MonoSingleton<GameController>.HasInstance)
		{
			// Stops pending animation coroutines and tweens before the window closes and the scene
			// changes.
			StopAllCoroutines();
			if (_startedTweens != null)
			{
				foreach (Tween startedTween in _startedTweens)
				{
					if (startedTween != null)
					{
						startedTween.Kill(complete: false);
					}
				}
			}
			_startedTweens = null;
			// When the level unlocks a booster, progress is saved, and the booster popup's
			// callback (LoadGarden) quits the level instead of this routine.
			if (ResourceManager.GetGameSettings().IsNewBoosterUnlocked(MonoSingleton<GameController>.Instance.GetMatch3Level(), out var earnedBooster))
			{
				CloseWindow();
				MonoSingleton<Achievements>.Instance.TrackUnlockBooster(earnedBooster);
				MonoSingleton<StorageController>.Instance.Match3LevelStarted();
				MonoSingleton<StorageController>.Instance.SaveAll();
				UIMainController.Instance.GetWindow<UIBoosterUnlockedWindow>("BoosterUnlocked").SetData(earnedBooster).OpenPopup(LoadGarden);
				if (RanchoBlastAnalytics.RanchoBlastAnalyticsController.HasInstance && LevelLoadController.HasInstance && LevelLoadController.Match2Type == Match2Type.Classic && LevelLoadController.LoadedLevelNum < 14)
				{
					RanchoBlastAnalytics.RanchoBlastAnalyticsController.Instance.TrackTutorialSequenceEventNEW($"{earnedBooster.ToString()}_avaliable_start");
				}
				yield break;
			}
		}
		CloseWindow();
		// Normal exit when no booster was unlocked.
		MonoSingleton<GameController>.Instance.QuitMatch3Level(true);
	}

	private static Match2Type Match2Type => Match3Engine.LevelLoadController.Match2Type;

	private void InitForAnimation()
	{
		_bgColor = Background.color;
	}

	private IEnumerator OpeningRoutine()
	{
		// Every animated part is hidden first, so a reopened window replays from a clean state.
		HorseshoeElement.gameObject.SetActive(false);
		KeyElement.gameObject.SetActive(false);
		ContinueButtonElement.gameObject.SetActive(false);
		CoinIconElement.gameObject.SetActive(false);
		CoinsNumberElement.gameObject.SetActive(false);
		HorseshoeHighlightGroup.gameObject.SetActive(false);
		HorseshoeHighlightGroup.alpha = 1f;
		KeyHighlightGroup.gameObject.SetActive(false);
		KeyHighlightGroup.alpha = 1f;
		ConfettiBlast.gameObject.SetActive(false);
		CoinJump.gameObject.SetActive(false);
		CoinFlyIn.gameObject.SetActive(false);
		MovingCoin.gameObject.SetActive(false);
		HorseshoeFlySkeleton.gameObject.SetActive(false);
		KeyFlySkeleton.gameObject.SetActive(false);
		ContinueButton.interactable = true;
		ContinueButton.GetComponent<CanvasGroup>().alpha = 1f;
		TournamentScoreboard.gameObject.SetActive(false);
		mainFrame.gameObject.SetActive(false);
		coinsRoot.gameObject.SetActive(false);
		horseshoeRoot.gameObject.SetActive(false);
		keyRoot.gameObject.SetActive(false);
		RefreshState(false);
		foreach (UIAppearingElement bushElement in BushElements)
		{
			bushElement.gameObject.SetActive(false);
		}
		CompleteText.gameObject.SetActive(false);
		if (!EditMode)
		{
			// Background starts as transparent white. After 0.3 s it fades to the authored colour
			// over 1 s, and the sound plays 0.7 s later, 1 s after start.
			Background.color = Color.white.SetAlpha(0f);
			yield return new WaitForSeconds(0.3f);
			Background.DOColor(_bgColor, 1f);
			yield return new WaitForSeconds(0.7f);
			AudioAssistant.Shot("LevelCompleteStart", 0.5f);
		}
		CompleteText.Appear(Language.Get("LevelComplete"));
		foreach (UIAppearingElement bushElement2 in BushElements)
		{
			bushElement2.Appear();
		}
		mainFrame.GetComponent<UIAppearingElement>().Appear();
		// During tournaments the scoreboard counts its score only after the frame's appear
		// sequence ends.
		if (MonoSingleton<GameController>.HasInstance && MonoSingleton<GameController>.Instance.TournamentsActive)
		{
			TournamentScoreboard.gameObject.SetActive(true);
			UIAppearingElement component = mainFrame.GetComponent<UIAppearingElement>();
			component.AppearSequence.OnComplete(delegate
			{
				mainFrame.GetComponent<UITournamentBlastScoreboard>().AnimateScore();
			});
		}
		switch (Match2Type)
		{
		case Match2Type.Safe:
			foreach (LevelReward rewardsDatum in rewardsData)
			{
				// Each Coins entry with a positive count calls CoinAppear again.
				if (rewardsDatum.type == SoftCurrencyType.Coins && rewardsDatum.count > 0)
				{
					CoinAppear();
				}
				if (rewardsDatum.type == SoftCurrencyType.Stars && rewardsDatum.count > 0)
				{
					// Stars are not shown here for Safe levels. A flag asks RewardDisplayer to
					// show the horseshoe when the garden level starts.
					UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer").showHorseshoeOnGardenLevelStart = true;
				}
			}
			KeyAppear();
			break;
		case Match2Type.Event:
			CoinAppear();
			break;
		default:
			HorseshoeAppear();
			CoinAppear();
			break;
		}
		// Exceptions from the HUD updates are swallowed, so the opening still reaches the
		// auto-continue step.
		try
		{
			if (LevelLoadController.Match2Type != Match2Type.Safe)
			{
				HUDController.ShowInventory(showHearts: false);
			}
			if (Match2Type != Match2Type.Event)
			{
				// The star label shows one less than the real total. It is set to the true value
				// when the flying horseshoe arrives.
				RefreshCurrencyText(SoftCurrencyType.Stars, -1);
			}
			// E.g. 500 coins with 25 earned shows 475. SendFlyingCoin later counts the label from
			// 475 up to 500.
			RefreshCurrencyText(SoftCurrencyType.Coins, -_coinsCount);
		}
		catch
		{
		}
		if (TestAutoContinue)
		{
			yield return new WaitForSeconds(3f);
			// Runs only the exit animation, not ContinueRoutine, so the window does not close on
			// its own.
			StartCoroutine(ContinueAnimationRoutine());
		}
	}

	private void HorseshoeAppear()
	{
		horseshoeRoot.gameObject.SetActive(true);
		HorseshoeFlySkeleton.gameObject.SetActive(true);
		HorseshoeFlySkeleton.AnimationState.SetAnimation(0, "animation", loop: false);
		// The element appears at the fly animation's end plus the offset. With the default -0.15
		// and a 1.2 s animation, that is at 1.05 s.
		float appearDelay = HorseshoeFlySkeleton.AnimationState.GetCurrent(0).AnimationEnd + OpeningTweening.HorseshoeAppearTimeOffset;
		this.After(appearDelay, delegate
		{
			HorseshoeElement.Appear();
		});
		// When the fly animation finishes, the skeleton is replaced by the highlight and confetti.
		HorseshoeFlySkeleton.AnimationState.Complete += delegate
		{
			HorseshoeFlySkeleton.gameObject.SetActive(false);
			HorseshoeHighlightGroup.gameObject.SetActive(true);
			ConfettiBlast.gameObject.SetActive(true);
		};
	}

	private void KeyAppear()
	{
		keyRoot.gameObject.SetActive(true);
		KeyFlySkeleton.gameObject.SetActive(true);
		KeyFlySkeleton.AnimationState.SetAnimation(0, "animation3", loop: false);
		// Reuses the horseshoe timing offset for the key.
		float appearDelay = KeyFlySkeleton.AnimationState.GetCurrent(0).AnimationEnd + OpeningTweening.HorseshoeAppearTimeOffset;
		this.After(appearDelay, delegate
		{
			KeyElement.Appear();
		});
		KeyFlySkeleton.AnimationState.Complete += delegate
		{
			KeyFlySkeleton.gameObject.SetActive(false);
			KeyHighlightGroup.gameObject.SetActive(true);
			ConfettiBlast.gameObject.SetActive(true);
		};
		if (!MonoSingleton<GameController>.Instance.TournamentsActive)
		{
			keyRoot.localScale = new Vector3(1f, 1f, 1f);
		}
		else
		{
			keyRoot.localScale = new Vector3(0.5f, 0.5f, 0.5f);
		}
		// For Safe levels without coin rewards, this call is the only one that shows Continue.
		this.After(OpeningTweening.ContinueBtnDelay, ContinueButtonElement.Appear);
	}

	private void CoinAppear()
	{
		coinsRoot.gameObject.SetActive(true);
		this.After(OpeningTweening.CoinDelay, CoinIconElement.Appear);
		this.After(OpeningTweening.ContinueBtnDelay, ContinueButtonElement.Appear);
		this.After(OpeningTweening.CoinNumberDelay, CoinsNumberElement.Appear);
		// EditMode shows a fixed 100 so the countdown can be previewed.
		CurrencyNumberText.text = (EditMode ? "100" : _coinsCount.ToString());
	}

	private void RefreshCurrencyText(SoftCurrencyType type, int offset = 0, int? concreteValue = null)
	{
		UICurrencyItem currencyItem = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(type);
		// A concrete value wins. Otherwise the label shows the current currency plus the offset; a
		// negative offset shows the total before the reward.
		int value = ((!concreteValue.HasValue) ? (MonoSingleton<GameController>.Instance.GetCurrency(type) + offset) : concreteValue.Value);
		currencyItem.text.text = value.ToString();
	}

	private IEnumerator ContinueAnimationRoutine()
	{
		// Counts the window's coin label down from its shown number to 0, then hides it. The label
		// text must parse as an integer.
		DOTween.To(() => int.Parse(CurrencyNumberText.text), delegate(int x)
		{
			CurrencyNumberText.text = x.ToString();
		}, 0, OpeningTweening.CoinsDecreasingDuration).SetEase(Ease.Linear).OnComplete(delegate
		{
			CoinsNumberElement.gameObject.SetActive(false);
		});
		CoinIconElement.gameObject.SetActive(false);
		CoinJump.gameObject.SetActive(true);
		if (!EditMode)
		{
			AudioAssistant.Shot("LevelCompleteEnd", 0.5f);
			SendFlyingCoin();
		}
		// The button goes non-interactive shortly after the click, so a second press lands on a
		// disabled button.
		this.After(0.1f, delegate
		{
			ContinueButton.interactable = false;
		});
		yield return new WaitForSeconds(0.3f);
		switch (Match2Type)
		{
		case Match2Type.Safe:
			yield return StartCoroutine(KeyContinueAnimation());
			break;
		default:
			yield return StartCoroutine(HorseshoeContinueAnimation());
			break;
		// Event levels have no horseshoe or key to animate.
		case Match2Type.Event:
			break;
		}
		yield return new WaitForSeconds(disapearingDelay);
		CompleteText.Disappear();
		mainFrame.GetComponent<UIAppearingElement>().Disappear();
		foreach (UIAppearingElement bushElement in BushElements)
		{
			bushElement.Disappear();
		}
		KatieElement.Disappear();
	}

	private void SendFlyingCoin()
	{
		int coins = MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins);
		// Starting point for the HUD counter, so it rises by exactly the coins earned over the
		// same duration as the window countdown.
		int tempCoinsCount = coins - _coinsCount;
		UICurrencyItem currencyCoin = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(SoftCurrencyType.Coins);
		// On Safe levels the fly-in particles stay hidden.
		if (LevelLoadController.Match2Type != Match2Type.Safe)
		{
			CoinFlyIn.transform.SetParent(currencyCoin.currencyImage.transform);
			CoinFlyIn.transform.localPosition = Vector3.zero;
			CoinFlyIn.gameObject.SetActive(true);
		}
		DOTween.To(() => tempCoinsCount, delegate(int x)
		{
			currencyCoin.SetText(x.ToString());
		}, coins, OpeningTweening.CoinsDecreasingDuration).SetEase(Ease.Linear);
		float flyStep = 0.1f;
		// One coin sound every 0.1 s. A 1 s duration gives 10 sounds.
		this.LoopRoutine(delegate
		{
			AudioAssistant.Shot(Match3Engine.Constants.CoinsAddSounds[1], 0.3f);
		}, flyStep, (int)(OpeningTweening.CoinsDecreasingDuration / flyStep), 0.35f);
	}

	private IEnumerator HorseshoeContinueAnimation()
	{
		// A copy flies to the HUD while the original element is hidden.
		Image horseshoe = Instantiate(HorseshoeImage, HorseshoeElement.transform.parent);
		UICurrencyItem currencyHorseshoe = null;
		if (!EditMode)
		{
			currencyHorseshoe = MonoSingleton<HUDController>.Instance.currencyController.GetCurrencyItem(SoftCurrencyType.Stars);
		}
		// In EditMode the HUD is not used and the test target receives the horseshoe.
		Transform target = (EditMode ? TestHorseshoeFlyTarget : currencyHorseshoe.currencyImage.transform);
		RectTransform targetRect = target.GetComponent<RectTransform>();
		Vector2 tempPivot = targetRect.pivot;
		// The target position is read with its pivot at (0.5, 0.5), and the old pivot is restored
		// right after. This way the copy aims at the icon's centre whatever its pivot.
		targetRect.SetPivot(Vector2.one * 0.5f);
		Sequence seq = OpeningTweening.HorseshoeFlySet.Apply(horseshoe.transform, new LocalTweenSet.Args
		{
			Image = horseshoe,
			TargetPos = targetRect.position
		});
		targetRect.SetPivot(tempPivot);
		seq.OnComplete(delegate
		{
			Destroy(horseshoe.gameObject, 1f);
			OpeningTweening.HorseshoeArrivalSet.Apply(target);
			// No offset, so the star label now shows the real total.
			RefreshCurrencyText(SoftCurrencyType.Stars);
			if (!EditMode)
			{
				// The HUD number grows by 0.3 and shrinks back, one yoyo over two 0.35 s legs.
				currencyHorseshoe.text.transform.DOBlendableScaleBy(Vector3.one * 0.3f, 0.35f).SetLoops(2, LoopType.Yoyo);
				AudioAssistant.Shot(Match3Engine.Constants.CoinsAddSounds[0], 0.5f);
			}
		});
		HorseshoeElement.gameObject.SetActive(false);
		HorseshoeHighlightGroup.DOFade(0f, 0.5f);
		// Waits 2 s for the flight before hiding the character and fading the background out.
		yield return new WaitForSeconds(2f);
		HUDController.HideAlice(happy: true);
		Background.DOColor(_bgColor.SetAlpha(0f), 0.5f);
	}

	/// <summary>
	/// Key exit for Safe levels. The key fades in place and does not fly to the HUD.
	/// </summary>
	private IEnumerator KeyContinueAnimation()
	{
		yield return new WaitForSeconds(0.3f);
		KeyElement.gameObject.SetActive(false);
		KeyHighlightGroup.DOFade(0f, 0.5f);
		yield return new WaitForSeconds(1f);
		HUDController.HideAlice(happy: true);
		Background.DOColor(_bgColor.SetAlpha(0f), 0.5f);
	}

	[Serializable]
	public class OpeningTweeningSettings
	{
		public LocalTweenSet HorseshoeFlySet;

		public LocalTweenSet HorseshoeArrivalSet;

		public LocalTweenSet ContinueButtonClickSet;

		public TweenSet CoinFlySet;

		public float CoinDelay = 1f;

		public float ContinueBtnDelay = 0.5f;

		public float CoinNumberDelay = 1f;

		public float CoinsDecreasingDuration = 1f;

		/// <summary>
		/// Added to the fly animation length. A negative value shows the element before the flight
		/// ends.
		/// </summary>
		public float HorseshoeAppearTimeOffset = -0.15f;
	}
}
