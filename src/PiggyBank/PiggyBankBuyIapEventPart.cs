/*
 * Abstract event part that sells the piggy bank contents as an in-app purchase. It finds its own
 * Balance config by taking its index in the item's BuyIapParts and reading that index from the
 * current segment's balance list. StartValue, MinValue, MaxValue and the product key all come from
 * that config. BuyIapProduct resolves the product, replaces its rewards with one coin reward worth
 * the balance, fills in the controller's source fields and starts the purchase. BuyProductCallback
 * empties the bank after an authorized purchase and forwards the result to the stored callback.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;
using UnityEngine.Events;
using System;
using Assets.Scripts.Core;

namespace PiggyBank
{
	[NodeGroup("PiggyBank")]
	public abstract class PiggyBankBuyIapEventPart : EventPart, IPaymentHandler, IEventHandler
	{
		[NonSerialized]
		protected IAPProduct m_IapProduct;
		[SerializeField]
		protected PiggyBankLocalizationInfo m_LocalizationReadyInfo;
		[SerializeField]
		protected PiggyBankLocalizationInfo m_LocalizationNotReadyInfo;

		private PiggyBankEventItem m_PiggyBankItem;
		private Balance m_CurrentBalance;

		[Header("Analytics")] [Constants("BuyIapSourceTypes")] public IntConstant buySourceTypeId;
		[Constants("BuyIapSources")] public IntConstant buySourceId;

		public PiggyBankEventItem PiggyBankEventItem
		{
			get
			{
				// Reading this property also sets m_PiggyBankItem, and GetReward depends on that
				// field having been set.
				m_PiggyBankItem = ((PiggyBankEventItem)EventItem);
				return m_PiggyBankItem;
			}
		}

		public Balance CurrentBalance
		{
			get
			{
				// The order of parts in BuyIapParts must match the order of the segment's balance
				// list, because the index is shared between them.
				int currentIndex = PiggyBankEventItem.BuyIapParts.IndexOf(this);
				m_CurrentBalance = PiggyBankEventItem.CurrentSegment.balance[currentIndex];
				// Pushing the balance into both localization infos keeps their text in step with
				// the current thresholds.
				m_LocalizationReadyInfo.Balance = m_CurrentBalance;
				m_LocalizationNotReadyInfo.Balance = m_CurrentBalance;
				return m_CurrentBalance;
			}
		}

		public IAPProduct IapProduct
		{
			get
			{
				m_IapProduct = null;
				// The product is looked up again on every read and is flagged as an offer product
				// when it is found.
				m_IapProduct = MonoSingleton<IapController>.Instance.ProductsStorage.GetItemByProductKey(CurrentBalance.IapProductKey);
				if (m_IapProduct != null)
				{
					m_IapProduct.SetAsOfferProduct();
				}

				return m_IapProduct;
			}
		}

		public int Multipler
		{
			get { return PiggyBankEventItem.CurrentSegment.Multipler; }
		}

		public int BaffMultipler
		{
			get { return PiggyBankEventItem.CurrentSegment.BaffMultipler; }
		}

		public int CurrentMultipler
		{
			// While the PiggyBank buff is active, the segment's BaffMultipler replaces Multipler.
			get { return (MonoSingleton<GameController>.Instance.IsBuffActive(BuffType.PiggyBank)) ? BaffMultipler : Multipler; }
		}

		public int StartValue
		{
			get { return CurrentBalance.StartValue; }
		}

		public int MinValue
		{
			get { return CurrentBalance.MinValue; }
		}

		public int MaxValue
		{
			get { return CurrentBalance.MaxValue; }
		}

		public PiggyBankLocalizationInfo LocalizationInfo =>
			(IsReadyToBuy) ? m_LocalizationReadyInfo : m_LocalizationNotReadyInfo;

		/// <summary>
		/// The part is active when the balance lies between StartValue and MaxValue inclusive.
		/// </summary>
		public virtual bool IsActive => PiggyBankEventItem.Balance >= CurrentBalance.StartValue &&
												PiggyBankEventItem.Balance <= CurrentBalance.MaxValue;

		/// <summary>
		/// The base class is never ready to buy, so subclasses supply the rule.
		/// </summary>
		public virtual bool IsReadyToBuy => false;

		public override void OnInit()
		{
			EventManager.AddHandler(this);
		}

		public event UnityAction<IAPProduct, TXN_RESULT> OnBuyIap;

		public virtual CoinsReward GetReward()
		{
			// Example: a balance of 240 gives a 240-coin reward.
			return new CoinsReward(m_PiggyBankItem.Balance);
		}

		public void BuyIapProduct(UnityAction<IAPProduct, TXN_RESULT> callback)
		{
			var eventData = (PiggyBankEventItem)EventItem;

			// Evaluating IapProduct here fills m_IapProduct and m_PiggyBankItem, which the later
			// lines use directly, so this call must come first.
			MonoSingleton<IapController>.Instance.TrackCurrentSource(IAPSource.PiggyBank, IapProduct.Key);

			// The assignment replaces any earlier subscriber rather than adding to it.
			OnBuyIap = callback;

			int purchasesCount
				= MonoSingleton<StorageController>.Instance.IAPHistory.GetProductPurchasesCount(m_IapProduct);

			// The product's reward list is cleared so that the purchase grants only the piggy bank
			// coins.
			m_IapProduct.RewardsList.Rewards.Clear();

			m_IapProduct.RewardsList.Rewards.Add(GetReward());

			m_IapProduct.RewardsList.Rewards.ForEach(x => x.Source = CurrencySource.PiggyBank);

			MonoSingleton<IapController>.Instance.CurrentSourceTypeIDConst = buySourceTypeId;
			MonoSingleton<IapController>.Instance.CurrentSourceIDConst = buySourceId;
			MonoSingleton<IapController>.Instance.MovementSourceTypeId = eventData.ProductMovementSourceType;
			MonoSingleton<IapController>.Instance.MovementSourceId = eventData.id;
			MonoSingleton<IapController>.Instance.BuyProductID(m_IapProduct, BuyProductCallback);
		}

		public void BuyProductCallback(IAPProduct iapProduct, TXN_RESULT result)
		{
			// Only an authorized result empties the bank and re-arms the full popup.
			if (result == TXN_RESULT.Authorized)
			{
				var eventData = (PiggyBankEventItem)EventItem;

				eventData.Balance = 0;
				eventData.IsFullPopupShown = false;
			}

			// The result is forwarded for every outcome, including failed ones.
			EventHelper.SafeCall(OnBuyIap, iapProduct, result);
		}

		public void SendTransaction(IAPProduct iapProduct)
		{
		}

		public void ResultTransaction(IAPProduct iapProduct, TXN_RESULT result, string purchaseName, string paymentId,
			bool test = false)
		{
		}

		public void ResultTransactionProductMovements(IAPProduct iapProduct, RewardsList rewards, int movementSourceTypeId,
			string movementSourceId)
		{
		}
	}
}
