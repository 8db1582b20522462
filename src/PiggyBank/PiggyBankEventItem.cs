/*
 * Holds the piggy bank balance, which lives only at runtime and is persisted through
 * SPiggyBankEvent. The active segment is chosen from m_Segments, and the largest MaxValue among
 * its balances caps the stored balance. A popup is shown once when the bank fills, and once when
 * the player's match-3 level equals the lowest level condition. That first-show flag is kept in
 * PlayerPrefs and cleared again if the player falls below the required level.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Core;
using Match3Level;
using UnityEngine;

namespace PiggyBank
{
	/// <summary>
	/// 	Ивент, на правах внутриигровой валюты;
	/// 	Хранится между уровнями;
	/// 	Может перейти в покупки (Buy button);
	/// 	Запускается когда игрок прошел определенное количество уровней;
	/// </summary>
	[CreateAssetMenu(menuName = "SpecialEvent/PiggyBankEventItem")]
	public class PiggyBankEventItem : SpecialEventItem
	{
		[NonSerialized]
		protected int m_Balance;
		[NonSerialized]
		protected int m_MaxBalance;
		[NonSerialized]
		protected bool m_IsFullPopupShown;
		[NonSerialized]
		private Segment _CurrentSegment;

		public int ProductMovementSourceType;

		[SerializeField]
		protected List<Segment> m_Segments;

		protected List<PiggyBankBuyIapEventPart> m_BuyIapParts;

		public Segment CurrentSegment
		{
			get
			{
				// The segment is recomputed when it is missing or no longer active. ForEach keeps
				// the last active segment in the list, and if none is active the old value stays.
				if (_CurrentSegment == null ||
				    (_CurrentSegment != null && !_CurrentSegment.IsActive()))
				{
					m_Segments.ForEach(segmet =>
					{
						if (segmet.IsActive())
						{
							_CurrentSegment = segmet;
						}
					});
				}

				return _CurrentSegment;
			}
		}

		public int Balance
		{
			// Example: with a MaxBalance of 300, assigning 350 stores 300. Values below zero are
			// not capped.
			set { m_Balance = (value > MaxBalance) ? MaxBalance : value; }
			get { return m_Balance; }
		}

		public int MaxBalance
		{
			get
			{
				// This is recomputed on every read as the largest MaxValue. Example: balances of
				// 100, 300 and 200 give 300, and an empty list gives 0.
				m_MaxBalance = 0;
				for (int i = 0; i < CurrentSegment.balance.Count; i++)
				{
					Balance balance = CurrentSegment.balance[i];
					if (balance.MaxValue >= m_MaxBalance)
					{
						m_MaxBalance = balance.MaxValue;
					}
				}

				return m_MaxBalance;
			}
		}

		/// <summary>
		/// The comparison uses the cached m_MaxBalance, which is refreshed whenever MaxBalance is
		/// read, as every Balance assignment does.
		/// </summary>
		public bool IsFull => m_Balance >= m_MaxBalance;

		public bool IsFullPopupShown
		{
			get { return m_IsFullPopupShown; }
			set { m_IsFullPopupShown = value; }
		}

		private bool IsPiggyBankShownFirstTime
		{
			// The flag is stored in PlayerPrefs, outside the event's save data, so it survives
			// independently of it.
			get { return PlayerPrefs.GetInt("isPiggyBankShown", 0) == 1; }
			set
			{
				PlayerPrefs.SetInt("isPiggyBankShown", (!value) ? 0 : 1);
				PlayerPrefs.Save();
			}
		}

		public List<PiggyBankBuyIapEventPart> BuyIapParts
		{
			get
			{
				// The list is built once from parts, preserving their order, because
				// CurrentBalance depends on that order for its index.
				if (m_BuyIapParts == null)
				{
					m_BuyIapParts = new List<PiggyBankBuyIapEventPart>();
					List<EventPart> tempList = parts.FindAll(x => x is PiggyBankBuyIapEventPart);
					for (int i = 0; i < tempList.Count; i++)
					{
						m_BuyIapParts.Add(tempList[i] as PiggyBankBuyIapEventPart);
					}
				}

				return m_BuyIapParts;
			}

			private set { m_BuyIapParts = value; }
		}

		protected override EventData.SEvent CreateNewSaveData()
		{
			return new EventData.SPiggyBankEvent();
		}

		public override void Save(EventData.SEvent sEventData)
		{
			base.Save(sEventData);
			var sEvent = (EventData.SPiggyBankEvent) sEventData;

			// The balance is the only field this class adds to the save data.
			sEvent.balance = Balance;
		}

		public override void Load(EventData.SEvent sEventData)
		{
			base.Load(sEventData);
			var sEvent = (EventData.SPiggyBankEvent) sEventData;

			// Loading goes through the setter, so the saved balance is capped by the current
			// segment's MaxBalance.
			Balance = sEvent.balance;
		}

		public override void Init()
		{
			Inited = true;
			for (int i = 0; i < parts.Count; i++)
			{
				parts[i].Init(this);
			}

			m_Popup = GetSpecialEventPopup();
		}

		public override bool IsAvailable()
		{
			// A player below the required level has the first-show flag cleared, so the popup can
			// appear again on reaching that level.
			if (IsNeedToRefreshFirstShowPiggyBankPopupProgress()) IsPiggyBankShownFirstTime = false;

			return base.IsAvailable();
		}

		public override void StartEvent()
		{
			base.StartEvent();

			if (IsNeedToFirstShowPiggyBankPopup())
			{
				// The base update runs before the popup is shown on the first-show path.
				base.UpdateEvent();
				ShowPopup();
				IsPiggyBankShownFirstTime = true;
			}
		}

		public override void ShowPopup()
		{
			if (m_Popup == null)
			{
				m_Popup = GetSpecialEventPopup();
			}

			m_Popup.OpenWindowInQueue();
		}

		public override void UpdateEvent()
		{
			base.UpdateEvent();
			// The full popup appears once until IsFullPopupShown is reset, which happens after an
			// authorized purchase.
			if (IsFull && !m_IsFullPopupShown)
			{
				ShowPopup();
				m_IsFullPopupShown = true;
			}
			else if (IsNeedToFirstShowPiggyBankPopup())
			{
				ShowPopup();
				IsPiggyBankShownFirstTime = true;
				return;
			}
		}

		public PiggyBankBuyIapEventPart GetActiveBuyIapPart()
		{
			PiggyBankBuyIapEventPart specialPart = BuyIapParts.Find(x => x.IsActive);
			// When no part is active, the first part is used, so at least one buy part must exist.
			if (!specialPart)
			{
				specialPart = BuyIapParts[0];
			}

			return specialPart;
		}

		public string GetDescription()
		{
			PiggyBankBuyIapEventPart specialPart = GetActiveBuyIapPart();
			// Current must be set before the description is read so that the text reflects the
			// live balance.
			specialPart.LocalizationInfo.Current = m_Balance;
			return specialPart.LocalizationInfo.MainDescription;
		}

		public string GetConfirm()
		{
			PiggyBankBuyIapEventPart specialPart = GetActiveBuyIapPart();

			specialPart.LocalizationInfo.Current = m_Balance;
			return specialPart.LocalizationInfo.ConfirmDescription;
		}

		private bool IsNeedToFirstShowPiggyBankPopup()
		{
			if (IapController.HasInstance &&
			    IsPiggyBankShownFirstTime == false &&
			    StorageController.HasInstance &&
			    StorageController.Instance.Progress != null)
			{
				// This keeps the smallest LevelCount among the match-3 level conditions. With no
				// such condition it stays Int32.MaxValue.
				int levelsRequired = Int32.MaxValue; // Max value
				foreach (var conditionNode in conditions)
				{
					if (conditionNode is Match3LevelConditionNode)
					{
						levelsRequired = Mathf.Min(((Match3LevelConditionNode) conditionNode).LevelCount, levelsRequired);
					}
				}

				// The match is exact, so the popup fires only at that exact level. Example: with a
				// required level of 10, levels 9 and 11 do not show it.
				if (StorageController.Instance.Progress.Match3Level == levelsRequired)
				{
					return true;
				}
			}

			return false;
		}

		private bool IsNeedToRefreshFirstShowPiggyBankPopupProgress()
		{
			if (IapController.HasInstance &&
			    IsPiggyBankShownFirstTime &&
			    StorageController.HasInstance &&
			    StorageController.Instance.Progress != null)
			{
				int levelsRequired = Int32.MaxValue; // Max value
				foreach (var conditionNode in conditions)
				{
					if (conditionNode is Match3LevelConditionNode)
					{
						levelsRequired = Mathf.Min(((Match3LevelConditionNode) conditionNode).LevelCount, levelsRequired);
					}
				}

				// Example: with a required level of 10, a player at level 7 gets the shown flag
				// cleared.
				if (StorageController.Instance.Progress.Match3Level < levelsRequired)
				{
					return true;
				}
			}

			return false;
		}
	}
}
