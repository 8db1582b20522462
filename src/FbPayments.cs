/*
 * Builds a product's opengraph page URL from the base URL and product key, then logs it.
 */
using System;
using UnityEngine;
using Random = UnityEngine.Random;

public static class FbPayments
{
    public static void BuyProduct(ProductItem data)
    {
        var url = ConstantsNetwork.GetBaseURL() + "opengraph" + '/' + data.LocalProductData.ProductKey + ".html";
        Debug.Log(url);
    }
}
