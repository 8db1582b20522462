/*
 * Holds one purchasable product, with its key, history key, rewards, USD price and type, built
 * from a catalogue JSON entry, a special offer or a product data record.
 */
using System;
using SimpleJSON;
using UnityEngine;
using System.Linq;
using UnityEngine.Events;

public class IAPProduct
{
    public IAPProduct(JSONNode jsonClass)
    {
        Key = (string)jsonClass["productKey"];
        HistoryKey = Key;
        RewardsList = new RewardsList(jsonClass["rewards"].AsArray);
        PriceUSD = jsonClass["price"].AsFloat;
        Type = (IAPProductType)jsonClass["type"].AsInt;
    }

    /// <summary>
    /// Only this constructor sets OfferVersion and PreviousKey and can give a HistoryKey different
    /// from Key. The other two leave these at 0 and null.
    /// </summary>
    public IAPProduct(ISpecialOfferProduct specialOfferProduct)
    {
        Key = specialOfferProduct.GetProductKey();
        HistoryKey = specialOfferProduct.GetHistoryKey();
        RewardsList = specialOfferProduct.GetRewardList();
        PriceUSD = specialOfferProduct.GetUSDPrice();
        OfferVersion = specialOfferProduct.GetOfferVersion();
        Type = IAPProductType.OfferProduct;
        PreviousKey = specialOfferProduct.GetPreviousProductKey();
    }
    
    public IAPProduct(IAPProductData data)
    {
        Key = data.productKey.Id;
        HistoryKey = data.productKey.Id;
        PriceUSD = data.productKey.Price;
        RewardsList = data.rewardsList;
        Type = data.type;
    }

    public string Key { get; private set; }
    public string HistoryKey { get; private set; }
    public RewardsList RewardsList { get; private set; }
    
    public float PriceUSD { get; private set;  }
    public int OfferVersion { get; private set; }
    public string PreviousKey { get; private set; }
    public IAPProductType Type { get; private set; }
    public bool IsOfferProduct => Type == IAPProductType.OfferProduct;

    /// <summary>
    /// The base versions report a ready product, the USD price as plain text and "USD" as the
    /// currency.
    /// </summary>
    public virtual bool IsProductInitialized() { return true; }
    public virtual string GetPrice() { return PriceUSD.ToString(); }
    public virtual string GetCurrency() { return "USD"; }
    public int GetCoinsValue()
    {
        var coinsReward = RewardsList.GetCoinsReward();
        return coinsReward == null ? 0 : coinsReward.GetAmount();
    }
    
    /// <summary>
    /// Unlike GetCoinsValue, which reads only the coins reward, this sums GetCoinsValue over every
    /// reward in the list.
    /// </summary>
    public int GetTotalCoinsValue()
    {
        return RewardsList.Rewards.Sum(x => x.GetCoinsValue());
    }
    
    public void SetAsOfferProduct()
    {
        Type = IAPProductType.OfferProduct;
    }
}
