/*
 * Data describing a product: its key, rewards, internal type and Unity IAP type.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class IAPProductData
{
    public GS.Models.ProductKey productKey;
    public RewardsList rewardsList;
    public IAPProductType type;
    public ProductType productType;
}
