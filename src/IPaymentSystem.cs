/*
 * Payment backend contract: set up with an IapController, it buys and restores purchases and
 * builds IAPProduct objects from store JSON, special offers or product data.
 */
using SimpleJSON;
using UnityEngine.Events;
using UnityEngine;
using UnityEngine.Purchasing.Security;

public interface IPaymentSystem
{
	void InitializePaymentSystem(IapController iapController);

	bool IsInitialized();

	/// <summary>
	/// When a callback is given, it receives the product and its TXN_RESULT.
	/// </summary>
	void BuyProduct(IAPProduct iapProduct, UnityAction<IAPProduct, TXN_RESULT> callback = null);

	bool IsRestorePurchasesRequired();

	void RestorePurchases();

	IAPProduct CreateProductByStoreData(JSONNode jsonClass);

	IAPProduct CreateProductBySpecialOffer(ISpecialOfferProduct specialOfferProduct);
	
	IAPProduct CreateProductByProductData(IAPProductData productKey);
	
	int GetPaymentMethodId();
}
