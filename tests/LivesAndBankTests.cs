using Assets.Scripts.Core;
using System.IO;
using System.Linq;
using System.Xml;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Lives, currencies and the bank from the HUD, and rewards shown through RewardDisplayer, with the
/// game booted through the start against the stand-in server.
/// </summary>
public class LivesAndBankTests
{
    /// <summary>
    /// A claimed mail queues its rewards on RewardDisplayer, which flies a coin with its "+count" and
    /// the booster's icon to the HUD; each reward is paid once.
    /// </summary>
    [Fact]
    public void MailRewardIsShownAndPaidOnce()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            int tornados = GameController.Instance.GetBoosterCount(BoosterType.Tornado);
            var mail = new Mail("gift1");
            mail.ReadXml(XmlReader.Create(new StringReader("<mail><reward type=\"coins\"><coins>150</coins></reward>"
                + "<reward type=\"booster\"><type>Tornado</type><amount>2</amount></reward></mail>")));

            mail.ReceiveAllRewards();
            var display = UIMainController.Instance.GetWindow<RewardDisplayer>("RewardDisplayer");
            Host.RunFrames(30);
            Assert.Contains(display.GetComponentsInChildren<ParticleSystem>(), p => p.gameObject.activeSelf);
            Assert.Contains(display.GetComponentsInChildren<Image>(), i => i.gameObject.activeSelf);
            TestGame.RunUntil(() => display.GetComponentsInChildren<TMP_Text>().Any(t => t.gameObject.activeSelf && t.text == "+150"), "no +150 shown");
            Host.RunFrames(120);
            Assert.DoesNotContain(display.GetComponentsInChildren<Transform>(), t => t != display.transform && t.gameObject.activeSelf);
            Assert.Equal(coins + 150, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(tornados + 2, GameController.Instance.GetBoosterCount(BoosterType.Tornado));
        });
    }

    /// <summary>
    /// The HUD's hearts: at full hearts LivesPopup (a gift of lives: LivesFullPopup); after a lost
    /// life GetMoreLives, whose buy refills the hearts for coins, or opens the bank when they are short.
    /// </summary>
    [Fact]
    public void HeartsButtonOpensLivesWindowsAndBuysARefill()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var hearts = FindChild(hud.transform, "Hearts");
            Tap(hearts);
            var full = UIMainController.Instance.GetWindow("LivesPopup");
            Assert.True(full.IsWindowVisible());
            Tap(full.transform, "Close");
            Assert.False(full.IsWindowVisible());

            // A gift of lives at full hearts is refused with LivesFullPopup.
            Assert.False(ScriptableObject.CreateInstance<Products.LivesSource>().CanBeDone());
            Assert.True(UIMainController.Instance.GetWindow("LivesFullPopup").IsWindowVisible());

            GameController.Instance.TrySubstractHeart(false);
            Assert.Equal(4, GameController.Instance.GetHearts());
            Tap(hearts);
            var more = UIMainController.Instance.GetWindow("GetMoreLives");
            Assert.True(more.IsWindowVisible());
            Tap(more.transform, "Buy");
            Assert.Equal(5, GameController.Instance.GetHearts());
            Assert.Equal(1000 - ResourceManager.GetGameSettings().oneHeartPrice, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(more.IsWindowVisible());

            GameController.Instance.TrySubstractHeart(false);
            Tap(hearts);
            Tap(more.transform, "Buy");
            Assert.Equal(4, GameController.Instance.GetHearts());
            Assert.True(UIMainController.Instance.GetWindow("BankPopup").IsWindowVisible());
        });
    }

    /// <summary>
    /// With no hearts left a level start keeps the garden's HUD and offers GetMoreLives instead.
    /// </summary>
    [Fact]
    public void LevelStartWithoutHeartsOffersMoreLives()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            for (int i = 0; i < 5; i++)
                GameController.Instance.TrySubstractHeart(false);
            Assert.Equal(0, GameController.Instance.GetHearts());
            SceneLoader.Instance.TryStartMatch3();
            Host.RunFrames(30);
            Assert.True(UIMainController.Instance.GetWindow("GetMoreLives").IsWindowVisible());
            Assert.Equal("Level_scene", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        });
    }

    /// <summary>
    /// The HUD's coins open the bank listing the store's packs; a tap on a pack's buy goes to the
    /// store, which answers unpaid: the wait overlay closes and the coins stay; a paid one is refused
    /// by the server's deposit check.
    /// </summary>
    [Fact]
    public void CoinsButtonOpensTheBankWhoseUnpaidPurchaseIsRefused()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Tap(hud.currencyController.GetCurrencyItem(SoftCurrencyType.Coins).transform);
            var bank = UIMainController.Instance.GetWindow<UIBankPopup>("BankPopup");
            Assert.True(bank.IsWindowVisible());
            var packs = bank.productsContainer.GetAllItems();
            Assert.Equal(new[] { "coins_pack_1", "coins_pack_2", "coins_pack_3" }, packs.Keys.OrderBy(k => k));
            var pack = packs["coins_pack_1"];
            Assert.Equal(pack.Origin.GetTotalCoinsValue().ToString(), pack.coinsText.text);

            var wait = UIMainController.Instance.GetWindow("WaitBackground");
            int waits = 0;
            wait.OnWindowOpen += () => waits++;
            Assert.True(EventSystem.Click(FindChild(pack.transform, "Buy").gameObject));
            Host.RunFrames(60);
            Assert.Equal(1, waits);
            Assert.False(wait.IsWindowVisible());
            Assert.Equal(1000, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            // Paid in the store, the purchase is still refused by the server's deposit check.
            UnityEngine.Purchasing.UnityPurchasing.NextPurchaseSucceeds = true;
            Assert.True(EventSystem.Click(FindChild(pack.transform, "Buy").gameObject));
            TestGame.RunUntil(() => waits == 2 && !wait.IsWindowVisible(), "the deposit got no answer");
            Assert.Equal(1000, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(0, StorageController.Instance.IAPHistory.GetTotalDepositsCount());
            Assert.True(bank.IsWindowVisible());
            Tap(bank.transform, "Close");
            Assert.False(bank.IsWindowVisible());
        });
    }

    /// <summary>
    /// The HUD's stars open ReceiveKeys; a currency item without a window of its own hands its tap
    /// on to UIGameWindow.OnCurrencyButtonClick, which opens ReceiveCurrencyPopup for that currency.
    /// </summary>
    [Fact]
    public void CurrencyItemsOpenTheirReceiveWindows()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Tap(hud.currencyController.GetCurrencyItem(SoftCurrencyType.Stars).transform);
            var keys = UIMainController.Instance.GetWindow("ReceiveKeys");
            Assert.True(keys.IsWindowVisible());
            Tap(keys.transform, "Close");
            Assert.False(keys.IsWindowVisible());

            Tap(hud.currencyController.GetCurrencyItem(SoftCurrencyType.Materials).transform);
            var receive = UIMainController.Instance.GetWindow<UIReceiveCurrencyPopup>("ReceiveCurrencyPopup");
            Assert.True(receive.IsWindowVisible());
            Assert.Equal(SoftCurrencyType.Materials, receive.currencyType);
        });
    }

    private static Transform FindChild(Transform root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    }

    /// <summary>
    /// Taps the object (or its child of that name) and lets half a second pass.
    /// </summary>
    private static void Tap(Transform target, string child = null)
    {
        Assert.True(EventSystem.Click((child == null ? target : FindChild(target, child)).gameObject));
        Host.RunFrames(30);
    }
}
