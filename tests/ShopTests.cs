using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Assets.Scripts.Core;
using StandInServer;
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
        RunUntil(() => result == TXN_RESULT.Refused || result == TXN_RESULT.Authorized, "no purchase answer");
        return result;
    }

    private static void InBootedGame(Action test)
    {
        Host.Reset();
        // A new process has no storage holder (it keeps its save folder), no server client (it
        // keeps its account) and no cached settings.
        typeof(GlobalStorageController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(GameServer).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        ResourceManager.ClearCache();
        // The store connection and its ready flag are static in the game's code; a game booted
        // earlier in the run must not lend this one its store.
        foreach (var name in new[] { "_mStoreController", "_mStoreExtensionProvider" })
            typeof(MobileStorePaymentSystem).GetField(name, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        IapController.IsInit = false;
        // A start begins with the Facebook SDK not initialized (the boot waits for its init).
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
        string persistent = Host.PersistentPath;
        Host.PersistentPath = Path.Combine(Path.GetTempPath(), "shop-test-" + Guid.NewGuid().ToString("N"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        try
        {
            using (var server = ServerHost.Start(port, "shop-key"))
            {
                Program.Boot(server.BaseUrl, "shop-key");
                RunUntil(() => { Program.AcceptPrivacyNotice(); return IapController.IsInit && GameController.Instance != null && GameController.Instance.GameStarted; }, "the store did not start");
                test();
            }
        }
        finally
        {
            Host.Reset();
            ConstantsNetwork.ServerKey = string.Empty;
            Directory.Delete(Host.PersistentPath, true);
            Host.PersistentPath = persistent;
        }
    }

    private static void RunUntil(Func<bool> done, string message)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 30)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), message);
    }
}
