/*
 * Loads the product catalogue into a product storage through the payment system, starts the
 * payment system once two response flags are set, and turns each finished purchase into rewards,
 * purchase history, UI notifications and a set of analytics events. Init builds the payment system
 * before it reads products, because the payment system turns each catalogue entry into a product.
 * Purchases go out through BuyProductID, and OnProductPurchased handles a delivered product. The
 * source recorded by TrackCurrentSource is read there for the analytics parameters.
 * OnPurchaseProcessFinish is raised at the end of every OnProductPurchased call, even for a null
 * product.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using BackOfficeSDK;
using DevToDev;
using RanchoBlastAnalytics;
using UnityEngine;
using UnityEngine.Events;

public class IapController : MonoSingleton<IapController>
{

	/// <summary>
	/// One event object, reused for each purchase notification that OnProductPurchased sends to the
	/// active windows.
	/// </summary>
	private UIEventsArgs _cachedUIEventAtgs = new UIEventsArgs { eventType = UIEventType.ProductPurchased };
	public event Action<IAPProduct>     OnPurchaseProcessFinish;
	
	/// <summary>
	/// Static flag, set true in OnPaymentSystemInitialized and not reset anywhere in this class.
	/// </summary>
	public static bool IsInit;

	public IAPProductsStorage ProductsStorage { get; private set; }

	public IPaymentSystem PaymentSystem { get; private set; }

	public bool IsProductsInitialized { get; private set; }
	
	public bool IsAdditionalProductsInitialized { get; private set; }
	public bool IsSpecialOfferHandleResponse { get; set; }
	public bool IsLootboxHandleResponse { get; set; }
	
	
	
	public IAPSource CurrentSource { get; private set; }
	public string MovementSourceId { get; set; }
	
	public string CurrentSourceItem { get; private set; }
	
	public IntConstant CurrentSourceTypeIDConst { get; set; }
	public IntConstant CurrentSourceIDConst { get; set; }
	
	public int MovementSourceTypeId { get; set; }

	public IAPSettings settings { get; private set; }

	/// <summary>
	/// The payment system must exist before ReadProductsData runs, since each catalogue entry is
	/// converted by PaymentSystem.CreateProductByStoreData.
	/// </summary>
	protected override void Init()
	{
		base.Init();
		PaymentSystem = new GoogleSStorePaymentSystem();
		ProductsStorage = new IAPProductsStorage();
		ReadProductsData();
		StorageController.Instance.IAPHistory.ClearViewedOffers();
	}
	
	public void InitializePaymentSystem()
	{
		// Does nothing until both response flags are true, so the payment system starts only on a
		// call made after both have been set.
		if (!IsSpecialOfferHandleResponse || !IsLootboxHandleResponse)
		{
			return;
		}
		// Reset here so the purchase source item reads "none" before any store activity.
		CurrentSourceItem = "none";
		PaymentSystem.InitializePaymentSystem(this);
	}

	private void ReadProductsData()
	{
		var productsJson = ResourceManager.GetProductData();
		ReadProductsData(productsJson.text, ProductsStorage.AddProduct);
		IsProductsInitialized = true;
	}

	/// <summary>
	/// Parses the JSON and walks its "ProductsData" array in order. Each product built by the
	/// payment system goes to action, and the caller's choice of action decides whether it joins
	/// the main or the additional product list.
	/// </summary>
	private void ReadProductsData(string productsJson, UnityAction<IAPProduct> action = null)
	{
		var jsonClass = new SimpleJSON.JSONNode();
		jsonClass = SimpleJSON.JSONNode.Parse(productsJson);

		for (int i = 0; i < jsonClass["ProductsData"].Count; i++)
		{
			var productData = jsonClass["ProductsData"][i].AsObject;

			var product = PaymentSystem.CreateProductByStoreData(productData);
			EventHelper.SafeCall(action, product);
		}
	}

	public void ReadAdditionalProductsData()
	{
		var productsJson = MonoSingleton<AssetBundlesLoader>.Instance.GetAdditionalProductsData(null, "AdditionalStoreProductsData");
		ReadProductsData(productsJson.text, ProductsStorage.AddAdditionalProduct);
		IsAdditionalProductsInitialized = true;
	}
	
	
	public void AddProductData(List<IAPProductData> products)
	{
		foreach (var productData in products)
		{
			var product = PaymentSystem.CreateProductByProductData(productData);
			ProductsStorage.AddProduct(product);
		}
	}

	public void ReadSpecialOffers()
	{
		var offerProducts = MonoSingleton<GameController>.Instance.SpecialOffers.GetSpecialOffersProducts();

		foreach (var productData in offerProducts)
		{
			var product = PaymentSystem.CreateProductBySpecialOffer(productData);
			ProductsStorage.AddProduct(product);
		}
	}


	public bool IsInitialized()
	{
		return PaymentSystem.IsInitialized();
	}

	public void BuyProductID(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null)
	{
		// The caller's callback runs first for every result. The bank-purchase analytics call
		// follows only for an Authorized result.
		PaymentSystem.BuyProduct(iapProduct, (product, result) =>
		{
			if (callback != null)
				callback(product, result);

			if (result == TXN_RESULT.Authorized)
			{
				MonoSingleton<RanchoBlastAnalyticsController>.Instance.HandleBankPurchase(iapProduct);
			}

			if (ResourceManager.GetGeneralSettings().DebugProducts)
				Debug.Log(string.Format("<color=yellow>Product purchase callback:</color> {0}. <color=yellow>Status:</color> {1}", product.Key, result.ToString()));
		});
	}

	public void RestorePurchases()
	{
		PaymentSystem.RestorePurchases();
	}

	public void OnPaymentSystemInitialized()
	{
		IsInit = true;

		if (MonoSingleton<GameController>.Instance.SpecialOffers != null)
		{
			MonoSingleton<GameController>.Instance.SpecialOffers.LogDebugInfo("OnPaymentSystemInitialized: update notification", false);
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();
			var popup = UIMainController.Instance.GetWindow<UIPiggyBankPopup>("PiggyBankPopup");
			if(popup != null)
				popup.UpdateElements();
		}
		
		// Enabled only once the payment system reports that it is ready.
		GameServer.Instance.EnableAutoChecker(20);
	}
	
	public List<IAPProduct> GetAvailableProducts()
	{
		return ProductsStorage.GetBankProducts();
	}

	public void OnProductPurchased(IAPProduct iapProduct, MetaData metaData, string transactionID, bool testPurchase = false)
	{
		if (iapProduct != null)
		{
			// Read before AddNewPurchase below, so new_depositor is true only when no purchase was
			// recorded before this one.
			var depositsCount = MonoSingleton<StorageController>.Instance.IAPHistory.GetTotalDepositsCount();

			var parameters = new Dictionary<string, object>();

			// The coins reward is captured before ReceiveAllRewards so its value can be subtracted
			// from the updated balance later. It is null for products without coins.
			var coinsReward = iapProduct.RewardsList.GetCoinsReward();
			// Booster parameters are recorded under the pre_boost label before the rewards are
			// granted.
			RanchoBlastAnalyticsController.AddBoosterParams(parameters, "pre_boost");

			iapProduct.RewardsList.ReceiveAllRewards(true);
			MonoSingleton<StorageController>.Instance.IAPHistory.AddNewPurchase(iapProduct.HistoryKey, iapProduct.PriceUSD, iapProduct.OfferVersion);
			MonoSingleton<GameController>.Instance.SpecialOffers.UpdateSpecialOfferNotificationOnDefaultLocation();

			UIMainController.Instance.NotifyActiveWindows(_cachedUIEventAtgs);
			
			if (MonoSingleton<Achievements>.HasInstance && coinsReward != null)
				MonoSingleton<Achievements>.Instance.TrackBuyCurrencyPack(SoftCurrencyType.Coins, coinsReward.GetCoinsValue());	

			// PiggyBank purchases report "special_event". Any other source uses the analytics
			// controller's own source type id.
			parameters.Add("source_type_id", CurrentSource == IAPSource.PiggyBank ? "special_event" : RanchoBlastAnalyticsController.GetSourceTypeId());
			parameters.Add("source_id", CurrentSource.ToString());
			
			// The coin balance already includes the reward, so subtracting it gives the balance
			// before the purchase. For example, a balance of 1500 after a 1000-coin pack reports
			// 500.
			if (coinsReward != null) 
				parameters.Add("pre_curr1", MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Coins) - coinsReward.GetCoinsValue());

			parameters.Add("pre_curr2", MonoSingleton<GameController>.Instance.GetCurrency(SoftCurrencyType.Stars));
			parameters.Add("new_depositor", depositsCount == 0);
			parameters.Add("purchase_name", iapProduct.Key);
			parameters.Add("transactionID", transactionID);
			parameters.Add("price", (iapProduct.PriceUSD).ToString("n2"));
			parameters.Add("level_id", MonoSingleton<GameController>.Instance.GetMatch3Level(true, false));
			parameters.Add("level_type", RanchoBlastAnalyticsController.GetLevelTypeIdParam());
			// -1 marks a player who is not logged in, as distinct from one with zero friends.
			parameters.Add("friends", FacebookActions.IsFacebookLoggedIn() ? FacebookActions.FriendsCounts : -1);
			
			
			// Analytics
			if (MonoSingleton<RanchoBlastAnalyticsController>.HasInstance)
				MonoSingleton<RanchoBlastAnalyticsController>.Instance.TrackIAP(parameters, false);
			
			if (MonoSingleton<AppsFlyerAnalyticsController>.HasInstance)
				MonoSingleton<AppsFlyerAnalyticsController>.Instance.TrackPurchaseEvent(iapProduct, metaData.localizedPrice, metaData.currencyCode, transactionID, depositsCount);

			if (MonoSingleton<FacebookAnalyticsController>.HasInstance)
				MonoSingleton<FacebookAnalyticsController>.Instance.TrackPurchaseEvent(iapProduct.Key, iapProduct.PriceUSD, "USD", depositsCount);

			// Only IAPMobileProduct instances also go to the back office and the native payment
			// events. These use the store data's transaction id rather than the transactionID
			// argument.
			if (iapProduct is IAPMobileProduct mobileProduct)
			{

				BackOffice.Purchase(iapProduct.PriceUSD, "USD", iapProduct.Key, mobileProduct.MobileProductData.transactionID);

				// Real-payment tracking is skipped in analytics test mode. The back office call
				// above and the event below are sent either way.
				if (!RanchoBlastAnalyticsController.isTestMode)
				{
					DevToDevAnalyticsController.RealPayment(mobileProduct.MobileProductData.transactionID, iapProduct.PriceUSD, iapProduct.Key, "USD");
					GuruTraffAds.OnPurchase(mobileProduct);
				}
				
				var googleParameters = new Dictionary<string, object>
				{
					{ "transaction_id", mobileProduct.MobileProductData.transactionID },
					{ "local price", iapProduct.PriceUSD },
					{ "product_id", iapProduct.Key },
					{ "iso_curr_code", "USD" },
				};
				DevToDevAnalyticsController.LogEvent("NATIVE REAL PAYMENT", googleParameters);
			}

			if (testPurchase == true && !RanchoBlastAnalyticsController.isTestMode && ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.LogWarning("AHTUNG!!! This is test purchase");

			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.Log("IS TEST PURCHASE: " + testPurchase);
		}

		// Raised whether or not a product was granted, with the same argument, which may be null.
		if (OnPurchaseProcessFinish != null)
			OnPurchaseProcessFinish(iapProduct);
	}

	public void ShowThankForPurchaseWindow()
	{
		WebGLUtils.AppFocus();

		var windowAccountPayment = UIMainController.Instance.GetWindow("BankPopup");

		if (windowAccountPayment.CurrentWindowState == UIBaseWindow.WindowState.Showed)
			windowAccountPayment.CloseWindow();
	}

	/// <summary>
	/// OnProductPurchased reads this source for source_id and source_type_id, so it needs to be set
	/// before a purchase completes. ResetCurrentSource returns it to None and "none".
	/// </summary>
	public void TrackCurrentSource(IAPSource source, string item)
	{
		CurrentSource = source;
		CurrentSourceItem = item;
	}

	public void ResetCurrentSource()
	{
		CurrentSource = IAPSource.None;
		CurrentSourceItem = "none";
	}
}
