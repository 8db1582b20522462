/*
 * Implements a special offer paid in coins. Use tries to spend Price coins. On success it grants
 * the rewards in RewardsList, saves all storage, and reports the purchase to analytics when that
 * controller exists. Otherwise it opens the bank popup, and closing the popup shows this offer
 * again.
 */
using Assets.Scripts.Core;

public class GameSpecialOffer : SpecialOffer
{
    public int PreviousPrice { get; set; }
    public int Price { get; set; }

    public override string GetLocalizedOldPriceText()
    {
        return PreviousPrice.ToString();
    }

    public override string GetLocalizedNewPriceText()
    {
        return Price.ToString();
    }
    
    public override void Use()
    {
        if (MonoSingleton<GameController>.Instance.TrySpendCoins(Price, PurchaseCategory.None, "-"))
        {
            RewardsList.ReceiveAllRewards(false);
            MonoSingleton<StorageController>.Instance.SaveAll();
            if (MonoSingleton<AnalyticsController>.HasInstance)
            {
                MonoSingleton<AnalyticsController>.Instance.TrackSpecialOfferPurchase(this);
            }
        }
        else
        {
            var bankPopup = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            bankPopup.OpenPopup(OnBankPopupCallback);
        }
    }

    /// <summary>
    /// The offer counts as sold out as soon as the purchase history marks it as viewed.
    /// </summary>
    public override bool IsSoldOut()
    {
        return MonoSingleton<StorageController>.Instance.IAPHistory.IsOfferViewed(this);
    }

    private void OnBankPopupCallback(PopupCallbackParameters parameters)
    {
        MonoSingleton<GameController>.Instance.SpecialOffers.ShowSpecialOffer(this);
    }
}
