using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Products;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

/// <summary>
/// Timed events, tournaments, lives, ads and analytics, through the game's own controllers on a
/// fresh save.
/// </summary>
public class EventsTests : IDisposable
{
    /// <summary>
    /// The save that the process-wide storage holder keeps (and the holder itself, which took the
    /// save folder of its time) and the game server's account would outlive Host.Reset: they are
    /// dropped after each test.
    /// </summary>
    public void Dispose()
    {
        Host.Reset();
        ResourceManager.ClearCache();
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(null);
        var statics = System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic;
        typeof(GlobalStorageController).GetField("_instance", statics).SetValue(null, null);
        typeof(GameServer).GetField("_instance", statics).SetValue(null, null);
    }

    /// <summary>
    /// A clean scene and a new save (the save file is emptied, so no other test's save is read).
    /// </summary>
    private static ProgressData FreshSave()
    {
        Host.Reset();
        ResourceManager.ClearCache();
        GlobalStorageController.Instance.LocalStorage.SaveUserProgress(null);
        return StorageController.Instance.ReadAll().progressData;
    }

    /// <summary>
    /// A UI root holding one window of the kind, kept inactive (its art is not built here).
    /// </summary>
    private static T UIWithWindow<T>(string nameId) where T : UIBaseWindow
    {
        GameObject canvas = new GameObject("Canvas");
        canvas.SetActive(false);
        UIMainController ui = canvas.AddComponent<UIMainController>();
        GameObject windowObject = new GameObject(nameId);
        windowObject.SetActive(false);
        T window = windowObject.AddComponent<T>();
        window.nameId = nameId;
        ui.preloadedWindows = new UIBaseWindow[] { window };
        canvas.SetActive(true);
        return window;
    }

    /// <summary>
    /// Runs body with the game's server address on a stand-in server (on a free 127.0.0.1 port)
    /// whose data file holds serverJson, then puts the address back.
    /// </summary>
    private static void WithServer(string serverJson, Action body)
    {
        var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        probe.Start();
        int port = ((System.Net.IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        string folder = System.IO.Path.Combine(System.IO.Path.GetTempPath(), "events-tests-" + port);
        System.IO.Directory.CreateDirectory(folder);
        System.IO.File.WriteAllText(System.IO.Path.Combine(folder, "server.json"), serverJson ?? "{}");
        var urls = typeof(GeneralSettings).GetField("_serverBaseUrl", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic);
        object before = urls.GetValue(ResourceManager.GetGeneralSettings());
        using (var server = StandInServer.ServerHost.Start(port, "test-key", folder))
        {
            try
            {
                string url = server.BaseUrl.TrimEnd('/');
                urls.SetValue(ResourceManager.GetGeneralSettings(), new[] { url, url, url, url, url });
                ConstantsNetwork.ServerKey = "test-key";
                body();
            }
            finally
            {
                urls.SetValue(ResourceManager.GetGeneralSettings(), before);
                ConstantsNetwork.ServerKey = string.Empty;
                System.IO.Directory.Delete(folder, true);
            }
        }
    }

    private static void RunUntil(Func<bool> done)
    {
        for (int i = 0; i < 5000 && !done(); i++)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "no answer from the stand-in server");
    }

    private static EventItem AddEventToSettings(string id)
    {
        EventItem item = ScriptableObject.CreateInstance<EventItem>();
        item.id = id;
        AssetBundlesLoader.Instance.GetSpecialEventsSettings().items.Add(item);
        return item;
    }

    private static EventData.SEvent SavedEvent(string id, int fromNow, int toNow, bool started)
    {
        int now = DateTimeUtils.GetCurrentTime();
        return new EventData.SEvent { id = id, startDate = now + fromNow, endDate = now + toNow, started = started };
    }

    /// <summary>
    /// While the game runs, each missed recovery period grants a heart (4000 s overdue at 1800 s a
    /// heart gives three), and the next heart is due one period after the last one granted.
    /// </summary>
    [Fact]
    public void HeartsRefillOverTimeWhileTheGameRuns()
    {
        ProgressData progress = FreshSave();
        progress.Hearts = 1;
        progress.WaitingForNextHeart = true;
        progress.NextHeartRecoveryTime = DateTimeUtils.GetCurrentTime() - 4000;
        StorageController.Instance.SaveAll();

        GameController game = GameController.Instance;
        Host.RunFrames(1);

        Assert.Equal(4, game.GetHearts());
        Assert.InRange(game.GetHeartRecoveryTimeLeft(), 1300, 1400);
        Assert.True(StorageController.Instance.Progress.WaitingForNextHeart);
    }

    /// <summary>
    /// Unlimited lives: a lost level costs no heart while they last, and a second grant lengthens
    /// the running period instead of restarting it.
    /// </summary>
    [Fact]
    public void UnlimitedLivesSpareHeartsAndAddUp()
    {
        ProgressData progress = FreshSave();
        GameController game = GameController.Instance;
        int hearts = progress.Hearts;

        game.AddUnlimitedLives(600);
        game.TrySubstractHeart();
        Assert.Equal(hearts, game.GetHearts());
        Assert.Equal(1, progress.LosingStreak);

        game.AddUnlimitedLives(3600);
        Assert.InRange(game.UnlimitedLivesTimeLeft, 4190, 4200);

        progress.LastUnlimitedLivesPeriod = 0;
        game.TrySubstractHeart();
        Assert.Equal(hearts - 1, game.GetHearts());
    }

    /// <summary>
    /// A new EventController takes the saved events it knows from the settings: a running one comes
    /// back with its saved dates and started flag, one not yet begun is kept but neither inited nor
    /// started, an ended one is ended and dropped from the save, and an id the settings do not hold
    /// is left alone.
    /// </summary>
    [Fact]
    public void EventControllerRestoresSavedEventsAndDropsEndedOnes()
    {
        FreshSave();
        AddEventToSettings("running");
        AddEventToSettings("over");
        EventData save = StorageController.Instance.SavesData.eventData;
        EventData.SEvent running = SavedEvent("running", -100, 1000, true);
        save.events.Add(running);
        save.events.Add(SavedEvent("over", -1000, -10, true));
        save.events.Add(SavedEvent("unknown", -100, 1000, false));
        AddEventToSettings("upcoming");
        save.events.Add(SavedEvent("upcoming", 500, 2000, false));

        EventController controller = new EventController();
        controller.UpdateEvents();

        EventItem item = controller.GetByKey("running");
        Assert.NotNull(item);
        Assert.Equal(running.endDate, item.EndDate);
        Assert.True(item.IsStarted() && item.Inited && !item.IsEventEnd());
        Assert.False(controller.HasEvent("over"));
        EventItem upcoming = controller.GetByKey("upcoming");
        Assert.False(upcoming.Inited || upcoming.IsStarted());
        Assert.Equal(new[] { "running", "unknown", "upcoming" }, save.events.Select(x => x.id));
    }

    /// <summary>
    /// A saved event that has begun is started when the controller loads it, and updates its
    /// listeners on each UpdateEvents; its state is written back into the save and kept through
    /// the save's own JSON form (where each record kind has its list).
    /// </summary>
    [Fact]
    public void EventStateIsSavedAndRestored()
    {
        FreshSave();
        AddEventToSettings("spring");
        SaveUserData saves = StorageController.Instance.SavesData;
        saves.eventData.events.Add(SavedEvent("spring", -100, 5000, false));
        GameController game = GameController.Instance;
        game.EventController = new EventController();
        EventItem item = game.EventController.GetByKey("spring");
        Assert.True(item.IsStarted());
        int updates = 0;
        item.OnUpdateEvent += () => updates++;
        game.EventController.UpdateEvents();
        Assert.Equal(1, updates);

        saves.eventData.Update();
        SaveUserData read = SaveUserData.FromJson(saves.ToJson());
        EventData.SEvent record = read.eventData.GetEventSave("spring");
        Assert.True(record.started);
        Assert.Equal(item.EndDate, record.endDate);
    }

    /// <summary>
    /// A tournament pays by the place reached: the first place its own pack, a place past the list
    /// the last pack, and a part with no packs nothing.
    /// </summary>
    [Fact]
    public void TournamentRewardFollowsThePosition()
    {
        Host.Reset();
        TournamentPart part = ScriptableObject.CreateInstance<TournamentPart>();
        Assert.Null(part.GetReward());
        var packs = new List<ProductsPack> { new ProductsPack(), new ProductsPack(), new ProductsPack() };
        typeof(TournamentPart).GetField("rewards", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(part, packs);

        part.Position = 0;
        Assert.Same(packs[0], part.GetReward());
        part.Position = 1;
        Assert.Same(packs[1], part.GetReward());
        part.Position = 10;
        Assert.Same(packs[2], part.GetReward());
    }

    /// <summary>
    /// No network has a video ready, so no place offers one; a video the network reports as
    /// rewarded is counted in the save, pauses its place and reaches the analytics systems of the
    /// analytics controller, which keep it.
    /// </summary>
    [Fact]
    public void AdsAreNeverReadyAndARewardedVideoIsCounted()
    {
        FreshSave();
        GameObject analytics = new GameObject("Analytics");
        analytics.AddComponent<UnityAnalyticsController>();
        analytics.AddComponent<AnalyticsController>();
        Host.RunFrames(1);
        AdvertisementManager ads = AdvertisementManager.Instance;

        foreach (PlayType place in Enum.GetValues(typeof(PlayType)))
            Assert.False(ads.IsReadyByType(place, false));
        Assert.True(ads.IsReadyByTime(PlayType.OnJournal));

        int before = Analytics.Events.Count;
        ads.IsReadyByType(PlayType.OnJournal, true);
        ads.OnRewardedCompleted(AdsProvider.IronSource);

        Assert.Equal(1, StorageController.Instance.SavesData.adsData.totalRewardedAmount);
        Assert.False(ads.IsReadyByTime(PlayType.OnJournal));
        Assert.True(ads.IsReadyByTime(PlayType.OnScene));
        var kept = Analytics.Events.Skip(before).Single();
        Assert.Equal("OnRewardedVideo", kept.Key);
        Assert.Equal(PlayType.OnJournal, kept.Value["type"]);
    }

    /// <summary>
    /// Settings with one achievement for bought lives, tiers at 2 and 5, each rewarded by a mail
    /// (the shipped settings list none), put where ResourceManager keeps the settings it loaded.
    /// </summary>
    private static void AchievementSettingsWithBuyLives()
    {
        AchievementsSettings settings = ScriptableObject.CreateInstance<AchievementsSettings>();
        settings.AchievementsList = new[]
        {
            new Achievements.AchievementData
            {
                Id = AchievementId.BuyLive, Incremental = true,
                Tasks = new[]
                {
                    new Achievements.AchievementTask { Target = 2, MailRewardId = "achv_lives_1" },
                    new Achievements.AchievementTask { Target = 5, MailRewardId = "achv_lives_2" }
                }
            }
        };
        PutInResourceCache("AchievementsSettings", settings);
    }

    private static void PutInResourceCache(string key, UnityEngine.Object asset)
    {
        var cache = (Dictionary<string, UnityEngine.Object>)typeof(ResourceManager)
            .GetField("_cache", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
        cache[key] = asset;
    }

    /// <summary>
    /// Bought lives move the achievement through its tiers: each tier reached unlocks it once, the
    /// progress is kept in the save (cut at the last target) and read back by a new Achievements,
    /// and each reached tier's reward arrives as its mail.
    /// </summary>
    [Fact]
    public void AchievementProgressUnlocksTiersAndMailsRewards()
    {
        FreshSave();
        AchievementSettingsWithBuyLives();
        var unlocked = new List<int>();
        Achievements.Instance.OnAchievementUnlocked += a => unlocked.Add(a.TaskIndex);

        Achievements.Instance.TrackBuyLives();
        Assert.Empty(unlocked);
        Achievements.Instance.TrackBuyLives();
        Achievements.Instance.TrackBuyLives(10);
        Assert.Equal(new[] { 1, 2 }, unlocked);

        ProgressData.AchievementData saved = StorageController.Instance.Progress.Achievements.Single(x => x.id == AchievementId.BuyLive);
        Assert.Equal(5, saved.progress);
        Assert.True(saved.complete);

        Achievements.Instance.ResetProgress();
        Achievements.Achievement achievement = Achievements.Instance.GetOrCreateAchievement(AchievementId.BuyLive);
        Assert.True(achievement.CompleteAll);
        achievement.Reward();
        achievement.Reward();
        achievement.Reward();
        Assert.Equal(new[] { "achv_lives_1", "achv_lives_2" }, GameController.Instance.GetMailIds());
        Assert.Equal(2, StorageController.Instance.Progress.Achievements.Single(x => x.id == AchievementId.BuyLive).rewards);
    }

    /// <summary>
    /// Leaving the game schedules the local reminders once: hearts full at the next heart's time
    /// plus a period per further missing heart, and the daily bonus a day after it was last shown;
    /// scheduling again does nothing until the reminders are cancelled on return.
    /// </summary>
    [Fact]
    public void LocalRemindersAreScheduledOnceUntilCancelled()
    {
        ProgressData progress = FreshSave();
        int now = DateTimeUtils.GetCurrentTime();
        progress.Hearts = 2;
        progress.WaitingForNextHeart = true;
        progress.NextHeartRecoveryTime = now + 100;
        progress.LastDailyBonusShowTime = now - 3600;
        GameController game = GameController.Instance;
        var scheduled = new List<string>();
        Application.LogCallback keep = (text, stack, type) => { if (text.StartsWith("[AndroidNotificationSystem]")) scheduled.Add(text); };
        Application.logMessageReceived += keep;
        try
        {
            var notifications = new NotificationsController();
            notifications.ScheduleAllLocalNotifications();
            notifications.ScheduleAllLocalNotifications();
            Assert.Equal(2, scheduled.Count);
            Assert.Contains(" at " + (now + 100 + 1800 * 2) + " (ic_heart_recovered)", scheduled[0]);
            Assert.Contains(" at " + (now - 3600 + 86400) + " (ic_missing_for_n_days)", scheduled[1]);

            notifications.CancelAllLocalNotifications();
            notifications.ScheduleAllLocalNotifications();
            Assert.Equal(4, scheduled.Count);
        }
        finally
        {
            Application.logMessageReceived -= keep;
        }
    }

    /// <summary>
    /// The daily bonus starts its clock on the first check (no bonus offered), and a check
    /// within a day of the last showing offers nothing and leaves the day and the clock alone.
    /// </summary>
    [Fact]
    public void DailyBonusClockStartsOnTheFirstCheck()
    {
        ProgressData progress = FreshSave();
        PutInResourceCache(typeof(DailyBonusSettings) + "DailyBonusSettings", ScriptableObject.CreateInstance<DailyBonusSettings>());
        var bonus = new DailyBonus();

        bonus.CheckDailyBonus(0);
        int started = progress.LastDailyBonusShowTime;
        Assert.InRange(DateTimeUtils.GetCurrentTime() - started, 0, 1);

        progress.LastDailyBonusShowTime = started - 3600;
        progress.LastDailyBonusDay = 3;
        bonus.CheckDailyBonus(3 * DailyBonus.ONE_DAY_PERIOD_MINS);
        Assert.Equal(started - 3600, progress.LastDailyBonusShowTime);
        Assert.Equal(3, progress.LastDailyBonusDay);
    }

    /// <summary>
    /// A mail read from its XML (unknown reward kinds skipped) is claimed once: it leaves the inbox
    /// and its rewards are granted (coins, hearts up to the cap) while the reward displayer (kept
    /// inactive: its fly-in art is not built here) is handed them; a second claim grants nothing.
    /// </summary>
    [Fact]
    public void MailRewardsAreClaimedOnce()
    {
        ProgressData progress = FreshSave();
        UIWithWindow<RewardDisplayer>("RewardDisplayer");
        const string xml = "<mails><mail name=\"achv_gift\" titleTextKey=\"Gift.Title\">"
            + "<reward type=\"coins\"><coins>50</coins></reward><reward type=\"lives\"><amount>9</amount></reward>"
            + "<reward type=\"hat\"><amount>1</amount></reward></mail></mails>";
        var reader = System.Xml.XmlReader.Create(new System.IO.StringReader(xml));
        reader.ReadToFollowing("mail");
        var mail = new Mail("achv_gift");
        Assert.True(mail.ReadXml(reader.ReadSubtree()));
        Assert.Equal(2, mail.Rewards.Count);

        GameController game = GameController.Instance;
        progress.Hearts = 3;
        int coins = progress.Coins;
        game.AddMail(mail.Id);
        game.ClaimMail(mail);
        Assert.Empty(game.GetMailIds());
        Assert.Equal(coins + 50, progress.Coins);
        Assert.Equal(5, progress.Hearts);

        progress.Hearts = 3;
        game.ClaimMail(mail);
        Assert.Equal(coins + 50, progress.Coins);
        Assert.Equal(3, progress.Hearts);
    }

    /// <summary>
    /// Facebook sign-in after the server connection check: a cancelled login leaves nobody logged
    /// in and tells the listeners so; a login that succeeds (the stand-in's test user) is reported
    /// and marked in the save.
    /// </summary>
    [Fact]
    public void FacebookLoginCancelledThenAccepted()
    {
        ProgressData progress = FreshSave();
        WithServer(null, () =>
        {
            UIWithWindow<UIFacebookBackGround>("BackForFb");
            bool? heard = null;
            FacebookActions.FbLoginCallBack listener = ok => heard = ok;
            FacebookActions.OnFbLogin += listener;
            try
            {
                FacebookActions.LoginToFbWithInternetChecking();
                RunUntil(() => heard != null);
                Assert.False(heard);
                Assert.False(FacebookActions.IsFacebookLoggedIn());
                Assert.True(FacebookActions.UserIgnoredFBLogin);
                Assert.Contains("FB.LogInWithReadPermissions(public_profile,email,user_friends)", PluginCallLog.Calls);

                Facebook.Unity.FB.SetTestUser("1001");
                heard = null;
                FacebookActions.LoginToFbWithInternetChecking();
                RunUntil(() => heard != null);
                Assert.True(heard);
                Assert.True(FacebookActions.IsFacebookLoggedIn());
                Assert.True(progress.EverLoginToFacebook);
            }
            finally
            {
                FacebookActions.OnFbLogin -= listener;
                Facebook.Unity.FB.SetTestUser(null);
                Facebook.Unity.FB.Init();
                FacebookActions.FacebookLogout();
            }
        });
    }

    /// <summary>
    /// The server's event list is merged into the saved events: a known event takes the server's
    /// dates, a new one the settings know is added and started, and one already over or unknown to
    /// the settings is left out.
    /// </summary>
    [Fact]
    public void ServerEventListIsMergedIntoTheSavedEvents()
    {
        FreshSave();
        long now = DateTimeUtils.GetCurrentTime();
        AddEventToSettings("running");
        AddEventToSettings("fresh");
        AddEventToSettings("gone");
        StorageController.Instance.SavesData.eventData.events.Add(SavedEvent("running", -100, 1000, true));
        string events = "{ \"events\": [ { \"id\": \"running\", \"s\": " + (now - 50) + ", \"e\": " + (now + 9000) + " },"
            + " { \"id\": \"fresh\", \"s\": " + (now - 10) + ", \"e\": " + (now + 500) + " },"
            + " { \"id\": \"gone\", \"s\": " + (now - 1000) + ", \"e\": " + (now - 5) + " },"
            + " { \"id\": \"elsewhere\", \"s\": " + (now - 10) + ", \"e\": " + (now + 500) + " } ] }";
        WithServer(events, () =>
        {
            EventController controller = new EventController();
            RunUntil(() => controller.HasEvent("fresh"));

            Assert.Equal(now + 9000, controller.GetByKey("running").EndDate);
            Assert.Equal(now - 50, controller.GetByKey("running").StartDate);
            EventItem fresh = controller.GetByKey("fresh");
            Assert.True(fresh.Inited && fresh.IsStarted());
            Assert.Equal(now + 500, fresh.EndDate);
            Assert.Equal(new[] { "running", "fresh" }, controller.Events.Keys);
        });
    }
}
