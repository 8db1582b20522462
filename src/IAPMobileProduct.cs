using UnityEngine;
using UnityEngine.Purchasing;
using SimpleJSON;

#if UNITY_PURCHASING

/// <summary>
/// IAP mobile product.
/// </summary>
public class IAPMobileProduct : IAPProduct
{
	public IAPMobileProduct(JSONNode jsonClass) : base(jsonClass)
	{
		this.GPKey = jsonClass["gpProductId"];
		this.IOSKey = jsonClass["iosProductId"];

		string name = jsonClass["productType"];
		switch(name)
		{
		case "consumable": ProductType = ProductType.Consumable; break;
		case "nonconsumable": ProductType = ProductType.NonConsumable; break;
		case "subscription": ProductType = ProductType.Subscription; break;
		default: // skip default
			break;
		}

		if (ResourceManager.GetGeneralSettings().DebugMode)
		{
			Debug.Log(string.Format ("key: '{0}' gpId: '{1}'", Key, GPKey));
		}
	}



	public IAPMobileProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
	{
		this.GPKey = specialOfferProduct.GetMobileStoreKey();
        ProductType = ProductType.Consumable;
	}

	public IAPMobileProduct(IAPProductData data) : base(data)
	{
		this.GPKey = data.productKey.Name;
		this.ProductType = data.productType;
	}

	public string GPKey { get; private set; }
	public string IOSKey { get; private set; }
	public ProductType ProductType { get; private set; }

    public Product MobileProductData { get; set; }


    public override bool IsProductInitialized()
    {
        return MobileProductData != null;
    }

    public override string GetPrice()
    {
        if (!IsProductInitialized())
        {
            return base.GetPrice();
        }
        return MobileProductData.metadata.localizedPrice.ToString();
    }

    public override string GetCurrency()
    {
        if(!IsProductInitialized())
        {
            return base.GetCurrency();
        }
        return MobileProductData.metadata.isoCurrencyCode;
    }

    
}
#endif
