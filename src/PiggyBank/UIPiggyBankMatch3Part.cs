/*
 * Window shown when a match-three level completes, animating the piggy bank coins just earned.
 * Init caches the active buy part's multipliers and subscribes to the match-three part's reward,
 * previous and new balance values, which only store figures for later display; OnCompleteLevel
 * opens the window. ShowRoutine waits until the window is fully open, then either plays the
 * multiplier, balance count-up and coin flights together or shows the full label, pauses a second
 * and closes. CloseWindow stops every coroutine and destroys whatever coins are still parented
 * under m_Root.
 */
using System.Collections;
using Match3Engine;
using PiggyBank.Match3;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

namespace PiggyBank
{
	[System.Serializable]
	public class FlyPath
	{
		public Transform spawnPostion;
		public Transform p1;
		public Transform p2;
		public Transform targetPosition;
	}

	public class UIPiggyBankMatch3Part : UIEventWindow
	{
	    [SerializeField] protected int m_MaxFlyCoinsCount = 10;
	    [SerializeField] protected float m_CoinFlyDuration = 1f;
	    [SerializeField] protected float m_CoinDelayDuration = 0.1f;

	    [SerializeField] protected TMPro.TMP_Text m_CoinsBalanceText;
	    [SerializeField] protected TMPro.TMP_Text m_CoinsEarnedText;
	    [SerializeField] protected TMPro.TMP_Text m_MultiplerText;
	    [SerializeField] protected FlyPath m_FlyPath;
	    [SerializeField] protected RectTransform m_MultiplerContainer;

	    [SerializeField] protected RectTransform m_Root;

	    protected PiggyBankMatch3TaskLogicPart m_Match3Part;
	    protected int coinsReward;

	    protected int multipler;
	    protected int baffMultipler;
	    /// <summary>
	    /// Read at display time, so the buffed value is used whenever the PiggyBank buff is active
	    /// when the window shows, even if it changed after Init.
	    /// </summary>
	    protected int Multipler
	    => !MonoSingleton<GameController>.Instance.IsBuffActive(BuffType.PiggyBank) ? multipler : baffMultipler;

	    protected Sequence sequence;

	    /// <summary>
	    /// uiMinBalance is the balance on screen: its change callback writes the text, so tweening
	    /// it in DoCoinsInfo counts the label up. uiMaxBalance only holds the target value.
	    /// </summary>
	    protected ChangingValue<int> uiMinBalance;
	    protected ChangingValue<int> uiMaxBalance;

	    protected PiggyBankEventItem m_PiggyBankEventItem;
		protected PiggyBankBuyIapEventPart m_PiggyBankPart;

		public override void Init(SpecialEventItem eventItem)
	    {
	        base.Init(eventItem);
	        m_PiggyBankEventItem = (PiggyBankEventItem) eventItem;
			// The event item must already have an active buy part here, since its multipliers are
			// read straight away.
			m_PiggyBankPart = m_PiggyBankEventItem.GetActiveBuyIapPart();
			multipler = m_PiggyBankPart.Multipler;
	        baffMultipler = m_PiggyBankPart.BaffMultipler;
			m_Match3Part = eventItem.GetPart<PiggyBankMatch3TaskLogicPart>();
	        // Every subscription made here is undone in OnDestroy.
	        m_Match3Part.CoinsReward.OnValueChanged.AddListener(OnCoinsRewardChanged);
	        m_Match3Part.PrevBalance.OnValueChanged.AddListener(OnPrevBalanceChanged);
	        m_Match3Part.NewBalance.OnValueChanged.AddListener(OnNewBalanceChanged);
	        m_Match3Part.OnCompleteLevel += OpenWindow;

	        uiMinBalance = new ChangingValue<int>(0, (int prevBalance, int newBalance) =>
	        {
	            m_CoinsBalanceText.text = newBalance.ToString();
	        });
	        uiMaxBalance = new ChangingValue<int>(0);
	    }

	    private void OnDestroy()
	    {
	        // Skips unsubscribing when Init never ran.
	        if (m_Match3Part == null)
	        {
	            return;
	        }
	        m_Match3Part.CoinsReward.OnValueChanged.RemoveListener(OnCoinsRewardChanged);
	        m_Match3Part.PrevBalance.OnValueChanged.RemoveListener(OnPrevBalanceChanged);
	        m_Match3Part.NewBalance.OnValueChanged.RemoveListener(OnNewBalanceChanged);
	        m_Match3Part.OnCompleteLevel -= OpenWindow;
	    }

	    protected void OnCoinsRewardChanged(int prevCoins, int newCoins)
	    {
	        coinsReward = newCoins;
	    }

	    protected void OnPrevBalanceChanged(int prevBalance, int newBalance)
	    {
	        uiMinBalance.Value = newBalance;
		}

	    protected void OnNewBalanceChanged(int prevBalance, int newBalance)
	    {
	        uiMaxBalance.Value = newBalance;
	    }

		public override void OpenWindow()
		{
			base.OpenWindow();
	        StartCoroutine(ShowRoutine());
			HUDController.HideHUD();
			HUDController.ShowAlice(true, null);
		}

	    public override void CloseWindow()
		{
			base.CloseWindow();
			StopAllCoroutines();

			// Destroy takes effect only after the current frame, so childCount stays stable while
			// this loop visits every spawned coin.
			for (int i = 0; i < m_Root.childCount; i++)
			{
				var child = m_Root.GetChild(i);
				Destroy(child.gameObject);
			}
		}

	    protected virtual IEnumerator ShowRoutine()
	    {
			m_CoinsEarnedText.text = coinsReward.ToString();
			m_MultiplerText.text = "x" + Multipler;
			// Hidden at zero scale so DoMultipler can grow it into view.
			m_MultiplerContainer.localScale = Vector3.zero;

			yield return new WaitUntil(IsWindowCompletelyOpen);

	        if (!m_PiggyBankEventItem.IsFull)
	        {
	            DoMultipler();

	            DoCoinsInfo();

	            DoCollectCoins();

	            // Waits as long as the last coin's start delay plus its flight: with the defaults
	            // 10 × 0.1 + 1 = 2 seconds, the same span as the count-up tween.
	            yield return new WaitForSeconds(m_MaxFlyCoinsCount * m_CoinDelayDuration + m_CoinFlyDuration);
	        }
	        else
	        {
	            m_CoinsBalanceText.text = Language.Get(PiggyBankConstants.LOCALIZATION_PIGGY_BANK_FULL, "Events");
	        }

	        yield return new WaitForSeconds(1f);
	        
	        CloseWindow();
	    }

	    /// <summary>
	    /// Grows the multiplier badge over half a second, fades the text out, swaps it from the
	    /// multiplier to the multiplied reward, then fades it back in; with a reward of 20 and
	    /// multiplier 3 it changes from "x3" to "60".
	    /// </summary>
	    protected virtual void DoMultipler()
	    {
	        var sequence = DOTween.Sequence();

	        var t1 = m_MultiplerContainer.DOScale(Vector3.one, .5f);

	        var t2_1 = DOTween.ToAlpha(() => m_MultiplerText.color, x => m_MultiplerText.color = x, 0.0f, .25f)
	            .OnComplete(() =>
	            {
	                m_MultiplerText.text = (coinsReward * Multipler).ToString();
	            });

	        var t2_2 = DOTween.ToAlpha(() => m_MultiplerText.color, x => m_MultiplerText.color = x, 1.0f, .25f)
	            .SetDelay(.25f);

	        sequence.Append(t1);
	        sequence.Append(t2_1);
	        sequence.Append(t2_2);
	        sequence.Play();
	    }

	    protected virtual void DoCoinsInfo()
		{
			var sequence = DOTween.Sequence();

	        // Counts the shown balance from the previous value to the new one over the coin-flight
	        // span, easing out so most of the change happens early.
	        var tweener = DOTween.To(() => uiMinBalance.Value, x => uiMinBalance.Value = x, uiMaxBalance.Value, m_MaxFlyCoinsCount * m_CoinDelayDuration + m_CoinFlyDuration).SetEase(Ease.OutExpo);

			sequence.Append(tweener);
			sequence.Play();
	    }

		protected virtual void DoCollectCoins()
		{
			// Starts one coroutine per coin; each waits i × m_CoinDelayDuration first, staggering
			// the flights.
			for (int i = 0; i < m_MaxFlyCoinsCount; i++)
			{
				StartCoroutine(CollectCoin(i));
			}
		}

		protected virtual IEnumerator CollectCoin(int i)
		{
			var highLevelWindowHandler = UIMainController.Instance.GetWindow<RewardDisplayer>(nameof(RewardDisplayer));
			yield return new WaitForSeconds(i * m_CoinDelayDuration);

			SimpleBezierMatch3FlyAnimation flyObject = Match3Engine.ContentAssistant.main.GetItem<SimpleBezierMatch3FlyAnimation>(PiggyBankConstants.FLY_EFFECT_MATCH3_NAME, m_FlyPath.spawnPostion.position);
			// When the pool returns no effect, only this coin is skipped.
			if (flyObject == null)
				yield break;

			flyObject.transform.localScale = Vector3.one;
			// Parenting under m_Root lets CloseWindow destroy coins still in flight.
			flyObject.transform.SetParent(m_Root);

			Match3Engine.AudioAssistant.Shot("GetCoin", 0.5f);

			float flyDuration = flyObject.FlyTo(m_FlyPath.targetPosition.position, m_FlyPath.p1.position, Vector2.one, m_CoinFlyDuration, 1f);

			// Waits for the duration FlyTo reports rather than m_CoinFlyDuration before removing
			// the coin.
			yield return new WaitForSeconds(flyDuration);

			Destroy(flyObject.gameObject);
		}
	}
}
