/*
 * Facebook product that adds FBKey to IAPProduct, taken from the base Key, the offer's mobile
 * store key, or the product key's Name, depending on the constructor.
 */
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;

public class FBProduct : IAPProduct
{
    public FBProduct(JSONNode jsonClass) : base(jsonClass)
    {
        FBKey = Key;
    }

    public FBProduct(ISpecialOfferProduct specialOfferProduct) : base(specialOfferProduct)
    {
        FBKey = specialOfferProduct.GetMobileStoreKey();
    }
    public FBProduct(IAPProductData data) : base(data)
    {
        FBKey = data.productKey.Name;
    }

    public string FBKey { get; set; }
}
