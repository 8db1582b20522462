/*
 * Stores products by key, with a separate list of Bank products; the first product stored under a
 * key is kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class IAPProductsStorage
{
    private Dictionary<string, IAPProduct> _dict = new Dictionary<string, IAPProduct>();
    private List<IAPProduct> _bankProducts = new List<IAPProduct>();

    public void AddProduct(IAPProduct iapProduct)
    {
        AddNewProductItem(iapProduct);
        // The bank list is appended even when the key was already stored, because
        // AddNewProductItem does not report whether it added anything.
        if (iapProduct.Type == IAPProductType.Bank)
        {
            _bankProducts.Add(iapProduct);
        }
    }

    public void AddAdditionalProduct(IAPProduct iapProduct)
    {
        AddNewProductItem(iapProduct);
    }

    public IAPProduct GetItemByProductKey(string productKey)
    {
        if (_dict.ContainsKey(productKey))
        {
            return _dict[productKey];
        }
        return null;
    }

    /// <summary>
    /// Returns the live list, so changes made by a caller change the storage.
    /// </summary>
    public List<IAPProduct> GetBankProducts()
    {
        return _bankProducts;
    }

    public IEnumerable<IAPProduct> GetProducts()
    {
        return _dict.Values;
    }

    private void AddNewProductItem(IAPProduct iapProduct)
    {
        string productKey = iapProduct.Key;
        // A later product with an existing key is ignored.
        if (!_dict.ContainsKey(productKey))
        {
            _dict.Add(productKey, iapProduct);
        }
    }

    public FBProduct GetFbProductByFBKey(string fbKey)
    {
        // Linear scan over FBProducts using String.Compare, which is case-sensitive and
        // culture-aware; returns null when nothing matches.
        return _dict.Values.Where(x => x is FBProduct).FirstOrDefault(x => String.Compare((x as FBProduct).FBKey, fbKey) == 0) as FBProduct;
    }
}
