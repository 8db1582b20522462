/*
 * Tracks the coin reward and the piggy bank balance for one match-3 level. OnInit caches the event
 * item and its active buy part, then creates three ChangingValue counters. Whenever NewBalance
 * changes, its listener writes the new value back into the item's Balance. Rewards arrive in two
 * passes: before conversion the current balance is snapshotted, and after conversion the coin
 * reward times the multiplier is added. Analytics stages are then advanced once each.
 */
using System.Collections;
using System.Collections.Generic;
using Match3Level;
using UnityEngine;
using UnityEngine.Events;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;

namespace PiggyBank.Match3
{
	[NodeGroup("PiggyBank")]
	public class PiggyBankMatch3TaskLogicPart : Match3TaskLogicEventPart
	{
		[SerializeField]
		protected string m_WindowId;

		protected PiggyBankEventItem m_PiggyBankItem;
		protected PiggyBankBuyIapEventPart m_PiggyBankPart;
		protected UIBaseWindow m_SubPartsContainer;

		protected ChangingValue<int> m_CoinsReward;
		protected ChangingValue<int> m_PrevBalance;
		protected ChangingValue<int> m_NewBalance;

		/// <summary>
		/// These properties return copies of the structs, but each copy holds the same event
		/// reference as the field.
		/// </summary>
		public ChangingValue<int> CoinsReward { get { return m_CoinsReward; } }
		public ChangingValue<int> PrevBalance { get { return m_PrevBalance; } }
		public ChangingValue<int> NewBalance { get { return m_NewBalance; } }

		public override void OnInit()
		{
			m_PiggyBankItem = ((PiggyBankEventItem) EventItem);
			m_PiggyBankPart = m_PiggyBankItem.GetActiveBuyIapPart();

			m_CoinsReward = new ChangingValue<int>(0);
			m_PrevBalance = new ChangingValue<int>(0);
			// The item's Balance setter caps the value at MaxBalance, so the stored balance can
			// end up lower than NewBalance.Value.
			m_NewBalance = new ChangingValue<int>(0, (prevBalance, newBalance) =>
			{
				m_PiggyBankItem.Balance = newBalance;
			});
		}

		public override IEnumerator FinishLevelRoutine()
		{
			// The window is looked up by the serialized id, and its close state is what the
			// routine waits on below.
			m_SubPartsContainer = UIMainController.Instance.GetWindow<UIBaseWindow>(m_WindowId);

			CompleteLevel();
			yield return new WaitUntil(m_SubPartsContainer.IsWindowCompletelyClosed);
		}

		public override void SendRewardsBeforeConvert(List<LevelReward> rewards)
		{
			if (m_PiggyBankItem == null)
			{
				DebugHelper.LogError("m_PiggyBankItem is null!!!", DebugLogType.Important);
				return;
			}

			base.SendRewardsBeforeConvert(rewards);
			// Both counters start from the stored balance. NewBalance's listener fires only if
			// this differs from its last value, and when it fires it writes back the same balance.
			m_PrevBalance.Value = m_PiggyBankItem.Balance;
			m_NewBalance.Value = m_PiggyBankItem.Balance;
		}

		public override void SendRewardsAfterConvert(List<LevelReward> rewards)
		{
			if (m_PiggyBankItem == null)
			{
				DebugHelper.LogError("m_PiggyBankItem is null!!!", DebugLogType.Important);
				return;
			}

			base.SendRewardsAfterConvert(rewards);
			var coinsRewardUI = rewards.Find(x => x.type == SoftCurrencyType.Coins);

			var PiggyBankBuyIapFrom =
				m_PiggyBankItem.GetPart<PiggyBankBuyIapFromMinToMaxEventPart>();

			if (coinsRewardUI != null)
			{
				m_CoinsReward.Value = coinsRewardUI.count;

				// Example: a 20-coin reward with multiplier 2 on a balance of 50 gives 90, and the
				// listener stores 90, capped at MaxBalance.
				m_NewBalance.Value +=
					m_CoinsReward.Value * m_PiggyBankPart.CurrentMultipler;

				// Stage 0 moves to 1 only while the new balance lies within the min-to-max part's
				// inclusive range.
				if (m_NewBalance.Value >= PiggyBankBuyIapFrom.MinValue && m_NewBalance.Value <= PiggyBankBuyIapFrom.MaxValue)
				{
					if (SpecialEventAnalyticsObject.rewardStagePiggyBank == 0)
					{
						SpecialEventAnalyticsObject.rewardStagePiggyBank = 1;
						MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackSpecialEvent (m_PiggyBankItem, SpecialEventAction.Update);
					}
				}

				// Stage 2 is reached only from stage 1. A balance that passes MaxValue while the
				// stage is still 0 therefore tracks nothing.
				if (m_NewBalance.Value > PiggyBankBuyIapFrom.MaxValue)
				{
					if (SpecialEventAnalyticsObject.rewardStagePiggyBank == 1)
					{
						SpecialEventAnalyticsObject.rewardStagePiggyBank = 2;
						MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.TrackSpecialEvent (m_PiggyBankItem, SpecialEventAction.Update);
					}
				}
			}
		}
	}
}
