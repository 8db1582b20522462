using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using Match3Engine;
using EventManager = Match3Engine.Core.EventSystem.EventManager;
using Match3Level;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The garden's location objects from the start: buildings and their skins, special offers, the
/// piggy bank, safes, lootboxes and chests.
/// </summary>
public class BuildingsAndOffersTests
{
    /// <summary>
    /// The signboard's quest bought in the journal: its free skin choice, its timer sped up in
    /// SpeedUpPopup, the icon's tap that finishes it; then a long press opens the skin shop, where
    /// a skin is bought for coins and stands after a restart.
    /// </summary>
    [Fact]
    public void QuestBuildingIsBuiltAndItsBoughtSkinStandsAfterARestart()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var quest = QuestSystem.Instance.GetQuestByName("L1Q3BuildSignboard");
            quest.MakeAvailable();
            GameController.Instance.AddCurrency(1, SoftCurrencyType.Stars);
            StoryTests.Tap(StoryTests.Rows(StoryTests.OpenJournal()).First(x => x.name == quest.Id).goCompleteButton);
            PickSkin("L1_Signboard_Wood");
            var signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            Assert.Equal(Building.State.Building, signboard.CurrentState);

            var speedUp = UIMainController.Instance.GetWindow<UISpeedUpPopup>("SpeedUpPopup");
            TestGame.RunUntil(() => speedUp.IsWindowCompletelyOpen(), "SpeedUpPopup did not open");
            StoryTests.Tap(StoryTests.Find(speedUp, "SpeedUp"));
            Assert.Equal(980, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Building.State.WaitingForButton, signboard.CurrentState);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.iconsContainer.GetComponentsInChildren<Button>().Single().gameObject);
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the quest's end did not play");
            Assert.Equal(Quest.State.Complete, quest.Status);
            Assert.Equal(Building.State.Customizeable, signboard.CurrentState);
            Assert.Empty(hud.iconsContainer.GetComponentsInChildren<Button>());

            var building = GameObject.Find("L1_Signboard");
            var press = new PointerEventData(EventSystem.current);
            ExecuteEvents.Execute(building, press, ExecuteEvents.pointerDownHandler);
            Host.RunFrames(80);
            ExecuteEvents.Execute(building, press, ExecuteEvents.pointerUpHandler);
            PickSkin("L1_Signboard_Painted");
            Assert.Equal(830, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.True(StoryTests.Find(building.transform, "L1_Signboard_Painted").activeSelf);

            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().buildingData.buildings.Exists(x => x.SkinIDs.Count == 2), "the skin was not saved");
            TestGame.Restart(server);
            signboard = GameController.Instance.Locations.GetBuildingByName("L1_Signboard");
            Assert.Equal(Building.State.Customizeable, signboard.CurrentState);
            Assert.Equal("L1_Signboard_Painted", signboard.CurrentSkin);
            Assert.True(signboard.SkinOptions["L1_Signboard_Wood"].Purchased);
            Assert.True(StoryTests.Find(GameObject.Find("L1_Signboard").transform, "L1_Signboard_Painted").activeSelf);
        });
    }

    /// <summary>
    /// A timed offer that the server serves shows its notification on the HUD and, not yet viewed,
    /// its popup (the preset from "uibundle") once the welcome is over, whose buy goes to the store and is refused (unpaid):
    /// no coins come; once its time is over the HUD's notification goes.
    /// </summary>
    [Fact]
    public void ServedOfferShowsItsPopupWhoseBuyIsRefused()
    {
        long end = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds() + 10;
        string offers = "{ \"offers\": [ { \"id\": \"starter\", \"priority\": 1, \"location\": \"Default\", \"asset\": \"StarterOffer\", \"group\": \"\","
            + " \"productKey\": { \"id\": \"starter_pack\", \"name\": \"starter_pack\", \"price\": 2.99 }, \"rewards\": [ { \"id\": \"Coins\", \"amount\": 2000 },"
            + " { \"id\": \"BoosterTornado\", \"amount\": 2 } ], \"segments\": [], \"percent\": 50, \"max\": 1000000, \"end\": " + end + " } ] }";
        TestGame.Run(offers, server =>
        {
            BootWithBundles(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var sale = hud.notificationsPanel.saleNotificationContainer;
            Assert.Single(sale.GetComponentsInChildren<Button>());
            StoryTests.TapThroughWelcome();
            var popup = UIMainController.Instance.GetWindow<UISpecialOfferPopup>("SpecialOfferPopup");
            TestGame.RunUntil(() => popup.IsWindowCompletelyOpen(), "the offer did not show");
            Assert.Equal(Language.Get("StarterOffer.Title", "Shop"), StoryTests.Find(popup, "Title").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal("x2", StoryTests.Find(popup, "Reward(Clone)").GetComponentInChildren<TMPro.TMP_Text>().text);

            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            StoreRefuses(() => StoryTests.Tap(StoryTests.Find(popup, "Buy")));
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(StorageController.Instance.IAPHistory.IsProductPurchased(IapController.Instance.ProductsStorage.GetItemByProductKey("starter_pack")));
            StoryTests.Tap(StoryTests.Find(popup, "Close"));
            TestGame.RunUntil(() => sale.GetComponentsInChildren<Button>().Length == 0, "the expired offer's notification stayed");
        });
    }

    /// <summary>
    /// The shipped starter offer has no end time, so it shows no popup by itself; the tap on its
    /// HUD notification opens it.
    /// </summary>
    [Fact]
    public void ShippedOfferOpensFromItsHudNotification()
    {
        TestGame.Run(System.IO.File.ReadAllText(System.IO.Path.Combine(Host.AssetsPath, "..", "stubs", "GameServer", "data", "server.json")), server =>
        {
            BootWithBundles(server);
            StoryTests.TapThroughWelcome();
            Host.RunFrames(60);
            Assert.False(UIMainController.Instance.HasWindow("SpecialOfferPopup"));
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.notificationsPanel.saleNotificationContainer.GetComponentInChildren<Button>().gameObject);
            TestGame.RunUntil(() => UIMainController.Instance.HasWindow("SpecialOfferPopup") && UIMainController.Instance.GetWindow("SpecialOfferPopup").IsWindowCompletelyOpen(), "the HUD's notification did not open the offer");
            var popup = UIMainController.Instance.GetWindow("SpecialOfferPopup");
            Assert.Equal(Language.Get("StarterOffer.Title", "Shop"), StoryTests.Find(popup, "Title").GetComponent<TMPro.TMP_Text>().text);
        });
    }

    /// <summary>
    /// The HUD's chest: before its level BlastChestPopup names the level; the shipped levels won
    /// on the field up to it, RewardChestPopup shows the chest's coins, opens and pays them once,
    /// and the next chest waits ten levels.
    /// </summary>
    [Fact]
    public void HudChestOpensFromItsLevelAndPaysItsReward()
    {
        TestGame.Run(null, server =>
        {
            Match3PlayTests.Boot(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(StoryTests.Find(hud, "Chest"));
            var locked = UIMainController.Instance.GetWindow<UIBlastChestPopup>("BlastChestPopup");
            Assert.Equal(string.Format(Language.Get("BlastChestPopup.Description"), 10), locked.Description.text);
            StoryTests.Tap(StoryTests.Find(locked, "Ok"));
            Assert.False(locked.IsWindowVisible());

            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            Match3PlayTests.WinFirstLevelToTheGarden();
            while (StorageController.Instance.Progress.Match3Level < 10)
            {
                Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
                Match3PlayTests.WinLevelToTheGarden(FieldAssistant.main.fieldData.collectChip1.colorId);
            }
            // Level 10 is the reminders' level: the sign-in is offered, then closed.
            var signIn = UIMainController.Instance.GetWindow("FacebookSignIn");
            TestGame.RunUntil(() => signIn.IsWindowCompletelyOpen(), "no sign-in reminder at level 10");
            StoryTests.Tap(StoryTests.Find(signIn, "Close"));
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            StoryTests.Tap(StoryTests.Find(hud, "Chest"));
            var chest = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
            Assert.True(chest.IsWindowVisible());
            Assert.Equal("100", chest.rewardAmountText[0].text);
            StoryTests.Tap(chest.OpenButton);
            StoryTests.Tap(chest.CollectButton);
            Assert.False(chest.IsWindowVisible());
            TestGame.RunUntil(() => GameController.Instance.GetCurrency(SoftCurrencyType.Coins) == coins + 100, "the chest's coins were not paid");
            Host.RunFrames(120);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(20, GameController.Instance.NextChestLevel);
        });
    }

    /// <summary>
    /// A lootbox that the server serves puts the lootbox icon on the HUD; its tap opens the lootbox
    /// window's market with the box for sale, whose buy is refused (unpaid): no box comes.
    /// </summary>
    [Fact]
    public void ServedLootboxIsOnSaleInTheLootboxWindow()
    {
        string lootboxes = "{ \"lootboxes\": [ { \"id\": \"lootbox_small\", \"productKey\": { \"id\": \"lootbox_small\", \"name\": \"lootbox_small\", \"price\": 1.99 }, \"segments\": [] } ] }";
        TestGame.Run(lootboxes, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.GetComponentInChildren<Lootbox.UILootboxNotificationElement>().gameObject);
            var window = UIMainController.Instance.GetWindow<Lootbox.UILootboxWindow>("LootboxPopup");
            Assert.True(window.IsWindowVisible());
            var box = window.GetComponentsInChildren<UILootboxElement>().Single();
            Assert.Equal("x1", StoryTests.Find(box, "Multiplier").GetComponent<TMPro.TMP_Text>().text);

            StoreRefuses(() => StoryTests.Tap(StoryTests.Find(box, "Buy")));
            Assert.Equal(0, GameController.Instance.GetAllLootboxCount());
            StoryTests.Tap(StoryTests.Find(window, "Info"));
            Assert.True(UIMainController.Instance.GetWindow("LootboxInfoPopup").IsWindowVisible());
        });
    }

    /// <summary>
    /// The served piggy bank: each won level puts twice its coins in, which the level played from
    /// the garden shows in its puzzle part; ready to break, its popup
    /// (from the HUD's piggy bank) asks for confirmation before the store (refused, unpaid: the coins stay in); filled, it
    /// opens by itself back in the garden and its buy goes straight to the store.
    /// </summary>
    [Fact]
    public void PiggyBankFilledByWonLevelsAndItsBuyRefused()
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        TestGame.Run("{ \"events\": [ { \"id\": \"PiggyBank\", \"s\": " + (now - 60) + ", \"e\": " + (now + 86400) + " } ] }", server =>
        {
            Match3PlayTests.Boot(server);
            var piggy = (PiggyBank.PiggyBankEventItem) GameController.Instance.EventController.GetByKey("PiggyBank");
            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            var part = UIMainController.Instance.GetWindow<PiggyBank.UIPiggyBankMatch3Part>("PiggyBankMatch3Part");
            while (!SessionAssistant.logic.IsCompleteWithoutFly)
                Match3PlayTests.PlayMove(0);
            TestGame.RunUntil(() => part.IsWindowCompletelyOpen(), "the level's piggy bank part did not show");
            Host.RunFrames(150);
            int balance = piggy.Balance;
            Assert.InRange(balance, 100, 199);
            Assert.Equal((balance / 2).ToString(), StoryTests.Find(part, "Earned").GetComponent<TMPro.TMP_Text>().text);
            Assert.Equal(balance.ToString(), StoryTests.Find(part, "Balance").GetComponent<TMPro.TMP_Text>().text);
            Match3PlayTests.WinFirstLevelToTheGarden();
            var popup = UIMainController.Instance.GetWindow<UIPiggyBankPopup>("PiggyBankPopup");
            Assert.False(popup.IsWindowVisible());
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.GetComponentInChildren<UIPiggyBankNotification>().gameObject);
            TestGame.RunUntil(() => popup.IsWindowCompletelyOpen(), "the HUD's piggy bank did not open it");
            Assert.Equal(string.Format(Language.Get("PiggyBank.FullDescription", "Events"), balance), popup.descriptionText.text);
            Assert.True(popup.buyButton.interactable);
            StoryTests.Tap(popup.buyButton.gameObject);
            var confirm = UIMainController.Instance.GetWindow<UIPiggyBankConfirmPopup>("PiggyBankConfirmPopup");
            Assert.True(confirm.IsWindowVisible());
            StoreRefuses(() => StoryTests.Tap(StoryTests.Find(confirm, "Continue")));
            Assert.Equal(balance, piggy.Balance);
            StoryTests.Tap(StoryTests.Find(popup, "Close"));

            WinLevel();
            Assert.True(piggy.IsFull);
            TestGame.RunUntil(() => popup.IsWindowCompletelyOpen(), "the full piggy bank did not open");
            Assert.Equal(Language.Get("PiggyBank.Full", "Events"), popup.coinsText.text);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            StoreRefuses(() => StoryTests.Tap(popup.buyButton.gameObject));
            Assert.False(confirm.IsWindowVisible());
            Assert.Equal(200, piggy.Balance);
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        });
    }

    /// <summary>
    /// The served chest event: level 1 won from the garden readies the main levels' chest; the
    /// HUD's chest notification opens the chests' popup, whose chest opens on its tap and shows
    /// its coins on a card; a tap on the backdrop sends them, paid once, and the chest waits again.
    /// </summary>
    [Fact]
    public void ChestReadiedByAWonLevelOpensAndPaysItsCoins()
    {
        long now = System.DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        TestGame.Run("{ \"events\": [ { \"id\": \"Chests\", \"s\": " + (now - 60) + ", \"e\": " + (now + 86400) + " } ] }", server =>
        {
            Match3PlayTests.Boot(server);
            var part = ((Chests.ChestEventItem) GameController.Instance.EventController.GetByKey("Chests")).GetActiveChestPart(Match2Type.Default, string.Empty);
            Assert.False(part.CanGetReward);
            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            Match3PlayTests.WinFirstLevelToTheGarden();
            Assert.True(part.CanGetReward);

            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            StoryTests.Tap(hud.GetComponentInChildren<ChestNotification>().gameObject);
            var popup = UIMainController.Instance.GetWindow<UIChestPopup>("ChestPopup");
            TestGame.RunUntil(() => popup.IsWindowCompletelyOpen(), "the chests' popup did not open");
            var chest = popup.GetComponentInChildren<UIAnimatedSendingChest>();
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            StoryTests.Tap(StoryTests.Find(chest, "Open"));
            TestGame.RunUntil(() => chest.cards[0].UIProduct != null, "the chest did not open");
            Assert.Equal("x100", chest.cards[0].UIProduct.text.text);
            StoryTests.Tap(StoryTests.Find(popup, "Back"));
            Assert.False(StoryTests.Find(popup, "Back").activeSelf);
            TestGame.RunUntil(() => popup.IsWindowCompletelyClosed(), "the chests' popup did not close");
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(part.CanGetReward);
        });
    }

    /// <summary>
    /// With the shipped bundles, past the last level the HUD's play offers the safes
    /// (NoLevelsTrySafes); the safes window shows the first safe locked with its keys and reward,
    /// and its play opens the safe's level, played on the field. Lost, it gives no key; retried and
    /// won, it gives the key and pays once; back in the garden, the HUD's play opens the safes
    /// window, which opens the safe and mails its reward, claimed in the inbox.
    /// </summary>
    [Fact]
    public void SafeOpensWithTheKeyOfItsLevelPlayedOnTheField()
    {
        TestGame.Run("{}", server =>
        {
            BootWithBundles(server);
            StoryTests.TapThroughWelcome();
            Assert.True(AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"));
            StorageController.Instance.Progress.Match3Level = ResourceManager.GetGameSettings().playableLevelsLimit + 1;
            var play = StoryTests.Find(UIMainController.Instance.GetWindow("GameUI"), "playLevelButtonStandardAnimation");
            StoryTests.Tap(play);
            StoryTests.Tap(StoryTests.Find(UIMainController.Instance.GetWindow("NoLevelsTrySafes"), "Play"));
            var window = UIMainController.Instance.GetWindow<UIOpenSafesWindow>("OpenSafes");
            Assert.True(window.IsWindowVisible());
            Assert.Equal("0/1", StoryTests.Find(window, "Keys").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(StoryTests.Find(window, "Locked").activeSelf);
            Assert.Equal("300", StoryTests.Find(window, "Rewards").GetComponentInChildren<UIRewardItem>().text.text);

            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            StoryTests.Tap(StoryTests.Find(window, "Play"));
            Host.RunFrames(30);
            var tasks = Match3PlayTests.Window<UIMatch3TaskWindow>("TasksForLevel");
            Assert.True(tasks.IsWindowCompletelyOpen());
            Match3PlayTests.StartLevel(tasks);
            Assert.Equal(20, SessionAssistant.MovesCount);
            // Lost (out of moves, given up), it gives no key; the retry plays it again.
            var safes = GameController.Instance.SafesController;
            SessionAssistant.MovesCount = 1;
            Match3PlayTests.PlayMove(3, avoid: true);
            var outOfMoves = Match3PlayTests.Window<UIOutOfMovesWindow>("OutOfMoves");
            TestGame.RunUntil(() => outOfMoves.IsWindowCompletelyOpen(), "no OutOfMoves");
            Match3PlayTests.Click(outOfMoves, "Close");
            var again = Match3PlayTests.Window<UITryLevelAgainWindow>("TryLevelAgain");
            TestGame.RunUntil(() => again.IsWindowCompletelyOpen(), "no TryLevelAgain");
            Assert.Equal(0, safes.CollectedKeysAmount);
            Match3PlayTests.Click(again, "Retry");
            TestGame.RunUntil(() => SessionAssistant.Instance.CanIMatch(), "the retry takes no taps");
            Match3PlayTests.WinLevelToTheGarden(3);
            Host.RunFrames(120);
            Assert.True(safes.CanOpenCurrentSafe());
            Assert.Equal(ResourceManager.GetGameSettings().playableLevelsLimit + 1, StorageController.Instance.Progress.Match3Level);
            Assert.Equal(coins + 50, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            StoryTests.Tap(play);
            Assert.Equal("1/1", StoryTests.Find(window, "Keys").GetComponent<TMPro.TMP_Text>().text);
            TestGame.RunUntil(() => safes.CurrentSafeNum == 1, "the safe was not opened");
            Assert.Equal(SafesController.SafeState.Devastated, safes.Safes[0].State);
            Assert.Equal(SafesController.SafeState.Locked, safes.Safes[1].State);
            Host.RunFrames(120);
            StoryTests.Tap(StoryTests.Find(window, "Close"));
            var mail = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").notificationsPanel.mailsNotificationElement;
            StoryTests.Tap(mail.button.gameObject);
            var inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
            var row = inbox.RequestsContainer.GetAllItems().Values.Single(r => r.Origin.MailId == "safe_1");
            StoryTests.Tap(StoryTests.Find(row, "Button"));
            Host.RunFrames(120);
            Assert.Equal(coins + 350, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        });
    }

    /// <summary>
    /// What the puzzle's end calls for a won level of 50 coins, then the garden's event update.
    /// </summary>
    private static void WinLevel()
    {
        var logics = GameController.Instance.EventController.GetMatch3TaskLogics();
        var rewards = new List<LevelReward> { new LevelReward { type = SoftCurrencyType.Coins, count = 50 } };
        EventManager.AddHandlers(logics);
        EventManager.Notify<IMatch3TaskLogic>(x => x.SendRewardsBeforeConvert(rewards));
        GameController.Instance.CompleteMatch3Level(rewards);
        EventManager.Notify<IMatch3TaskLogic>(x => x.SendRewardsAfterConvert(rewards));
        EventManager.RemoveHandlers(logics);
        GameController.Instance.EventController.UpdateEvents();
        Host.RunFrames(1);
    }

    /// <summary>
    /// Runs the taps and waits until the store has been asked (the wait overlay opened) and has
    /// answered (closed).
    /// </summary>
    private static void StoreRefuses(System.Action taps)
    {
        var wait = UIMainController.Instance.GetWindow("WaitBackground");
        bool asked = false;
        System.Action opened = () => asked = true;
        wait.OnWindowOpen += opened;
        taps();
        TestGame.RunUntil(() => asked && wait.IsWindowCompletelyClosed(), "the store was not asked");
        wait.OnWindowOpen -= opened;
    }

    /// <summary>
    /// Boots with the stand-in server listing the shipped bundles.
    /// </summary>
    private static void BootWithBundles(StandInServer.ServerHost server)
    {
        var bundles = System.IO.Path.Combine(Host.PersistentPath + "-server", "bundles");
        System.IO.Directory.CreateDirectory(bundles);
        foreach (var file in System.IO.Directory.GetFiles(System.IO.Path.Combine(Host.AssetsPath, "..", "stubs", "GameServer", "data", "bundles")))
            System.IO.File.Copy(file, System.IO.Path.Combine(bundles, System.IO.Path.GetFileName(file)));
        TestGame.Boot(server);
    }

    /// <summary>
    /// A building never saved has its default skin as its current one, so a timed build on it (a
    /// quest's timer sped up) redraws it and waits for its tap.
    /// </summary>
    [Fact]
    public void NeverSavedBuildingIsRedrawnAfterATimedBuild()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var bridge = GameController.Instance.Locations.GetBuildingByName("L1_Bridge");
            Assert.Equal("L1_Bridge_Broken", bridge.CurrentSkin);
            var quest = QuestSystem.Instance.GetQuestByName("L1Q3BuildSignboard");
            quest.TimedBuilding = bridge.buildingName;
            quest.StartTimer();
            Assert.True(quest.SkipTimer());
            Assert.Equal(Building.State.WaitingForButton, bridge.CurrentState);
            Assert.True(StoryTests.Find(bridge.Object, "L1_Bridge_Broken").activeSelf);
        });
    }

    /// <summary>
    /// Picks the skin's card in the open skin window and taps its accept.
    /// </summary>
    internal static void PickSkin(string skin)
    {
        var window = UIMainController.Instance.GetWindow<UICustomizeBuildingWindow>("CustomizeBuilding");
        TestGame.RunUntil(() => window.IsWindowCompletelyOpen(), "the skin window did not open");
        Host.RunFrames(1);
        var card = window.GetComponentsInChildren<UICustomizeBuildingElement>().Single(x => x.SkinOption.Name == skin);
        StoryTests.Tap(card.gameObject);
        TestGame.RunUntil(() => card.acceptButton.interactable, "the card did not unfold");
        StoryTests.Tap(card.acceptButton.gameObject);
        TestGame.RunUntil(() => window.IsWindowCompletelyClosed(), "the skin window did not close");
    }
}
