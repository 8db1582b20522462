using System;
using Assets.Scripts.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// A bank pack of the shipped catalogue bought through IapController, the payment system it creates
/// and the engine's store stand-in (unpaid: no test here sets UnityPurchasing.NextPurchaseSucceeds),
/// with the game booted against the stand-in server.
/// </summary>
public class ShopTests
{
    [Fact]
    public void BankPurchaseIsRefusedWhenUnpaid()
    {
        InBootedGame(() =>
        {
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            var product = IapController.Instance.ProductsStorage.GetItemByProductKey("coins_pack_1");
            Assert.Contains(product, IapController.Instance.GetAvailableProducts());
            Assert.True(product.IsProductInitialized());

            Assert.Equal(TXN_RESULT.Refused, Buy(product));
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(0, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
            Assert.False(StorageController.Instance.IAPHistory.IsProductPurchased(product));
        });
    }

    /// <summary>
    /// The purchase callback's final answer.
    /// </summary>
    private static TXN_RESULT? Buy(IAPProduct product)
    {
        TXN_RESULT? result = null;
        IapController.Instance.BuyProductID(product, (p, r) => result = r);
        TestGame.RunUntil(() => result == TXN_RESULT.Refused || result == TXN_RESULT.Authorized, "no purchase answer");
        return result;
    }

    private static void InBootedGame(Action test)
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            TestGame.RunUntil(() => IapController.IsInit, "the store did not start");
            test();
        });
    }
}
