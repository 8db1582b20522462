using System;
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// The social, ad and analytics jobs played from the start: the Facebook and Play Games sign-ins, the
/// rewarded-ad places with no video ready, the analytics of play.
/// </summary>
public class SocialAdsAnalyticsTests
{
    /// <summary>
    /// The settings' Facebook button opens the sign-in offer; without a user the login is
    /// cancelled and nothing is paid; with the stand-in's test user the reward is paid, the account
    /// is linked to the Facebook id and the login's background closes; signed out and in again,
    /// nothing more is paid.
    /// </summary>
    [Fact]
    public void FacebookSignInPaysItsRewardOnceAndLinksTheAccount()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var signIn = OpenFromSettings<UIFacebookloginPopUp>("Facebook", "FacebookSignIn");
            Assert.Equal("1000", signIn.transform.Find("Reward").GetComponent<TMPro.TMP_Text>().text);
            StoryTests.Tap(signIn.transform.Find("Login").gameObject);
            var back = UIMainController.Instance.GetWindow<UIFacebookBackGround>("BackForFb");
            TestGame.RunUntil(() => back.IsWindowCompletelyClosed() && signIn.IsWindowCompletelyClosed(), "the cancelled login stayed open");
            Assert.False(FacebookActions.IsFacebookLoggedIn());
            Assert.Equal(1000, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));

            FB.SetTestUser("fb-7");
            try
            {
                signIn = OpenFromSettings<UIFacebookloginPopUp>("Facebook", "FacebookSignIn");
                StoryTests.Tap(signIn.transform.Find("Login").gameObject);
                TestGame.RunUntil(() => FacebookActions.IsFacebookLoggedIn() && back.IsWindowCompletelyClosed(), "the login did not end");
                Host.RunFrames(60);
                Assert.Equal(2000, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
                Assert.Equal("fb-7", GameServer.Instance.AccountData.FBUserId);
                Assert.Equal("1", GameServer.Instance.GetActualId);

                var settings = UIMainController.Instance.GetWindow<UISettingsWindow>("Settings");
                StoryTests.Tap(settings.transform.Find("Facebook").gameObject);
                Assert.False(FacebookActions.IsFacebookLoggedIn());
                StoryTests.Tap(settings.transform.Find("Facebook").gameObject);
                TestGame.RunUntil(() => FacebookActions.IsFacebookLoggedIn() && back.IsWindowCompletelyClosed(), "the second login did not end");
                Host.RunFrames(60);
                Assert.Equal(2000, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            }
            finally
            {
                FB.SetTestUser(null);
                FB.LogOut();
            }
        });
    }

    /// <summary>
    /// The HUD's Play Games button asks the platform to sign in; the signed-in user is kept and
    /// the account is linked to it.
    /// </summary>
    [Fact]
    public void PlayGamesButtonSignsInThroughThePlatform()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var platform = Social.Active;
            Social.Active = new SigningInPlatform();
            try
            {
                var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                StoryTests.Tap(StoryTests.Find(hud, "_gpButton"));
                Host.RunFrames(60);
                Assert.Equal("gp-3", SocialServices.SocialServicesPlatform.CacheLocalUserId);
                Assert.Equal("gp-3", GameServer.Instance.AccountData.GooglePlayId);
            }
            finally
            {
                Social.Active = platform;
                SocialServices.SocialServicesPlatform.Disconnect();
            }
        });
    }

    /// <summary>
    /// With the server's versions turning the journal's ad card on and no video ready, the
    /// journal opens with the card hidden; with a video ready on GuruTraff alone (the place's
    /// second network), the card shows, and its tap shows that video and pays the card's coins once.
    /// </summary>
    [Fact]
    public void TheJournalsAdCardShowsAReadyVideoAndPaysItsCoinsOnce()
    {
        TestGame.Run("{\"versions\":{\"latest\":\"0\",\"least\":\"0\",\"EnableAdsOnJournal\":true}}", server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var journal = StoryTests.OpenJournal();
            Assert.True(Assets.Scripts.Core.StorageController.Instance.enableAdsOnJournal);
            var card = journal.AdsOnJournalElement.gameObject;
            Assert.False(card.activeSelf);
            StoryTests.Tap(journal.transform.Find("Close").gameObject);
            TestGame.RunUntil(() => journal.IsWindowCompletelyClosed(), "the journal did not close");

            GuruTraffSDK.GuruTraff.NextVideoRewarded = true;
            try
            {
                StoryTests.OpenJournal();
                Assert.True(card.activeSelf);
                int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
                StoryTests.Tap(StoryTests.Find(card.transform, "AdsButton"));
                Assert.Contains("GuruTraff.ShowVideo(OnJournal)", PluginCallLog.Calls);
                TestGame.RunUntil(() => !card.activeSelf && GameController.Instance.GetCurrency(SoftCurrencyType.Coins) > coins, "the video paid nothing");
                Host.RunFrames(120);
                Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            }
            finally
            {
                GuruTraffSDK.GuruTraff.NextVideoRewarded = null;
            }
        });
    }

    /// <summary>
    /// The settings' rate button opens the rating window, told that the player asked from the
    /// settings; its close button closes it; its rate button opens the store's page (Google Play
    /// on the stand-in's platform), tracks the rating from the settings and closes.
    /// </summary>
    [Fact]
    public void RateUsFromTheSettingsOpensTheRatingWindow()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var rate = OpenFromSettings<UIRateTheGameWindow>("RateUs", "RateTheGame");
            Assert.Equal("settings", rate.AnalyticsSource);
            StoryTests.Tap(rate.transform.Find("Close").gameObject);
            TestGame.RunUntil(() => rate.IsWindowCompletelyClosed(), "the rating window did not close");

            RateFromTheSettings();
        });
    }

    static void RateFromTheSettings()
    {
        var rate = OpenFromSettings<UIRateTheGameWindow>("RateUs", "RateTheGame");
        int calls = PluginCallLog.Calls.Count;
        StoryTests.Tap(rate.transform.Find("Rate").gameObject);
        TestGame.RunUntil(() => rate.IsWindowCompletelyClosed(), "the rating window did not close after rating");
        Assert.Equal(Constants.LINK_RATE_US_GOOGLE_PLAY, Host.OpenedUrls.Last());
        Assert.Contains(PluginCallLog.Calls.Skip(calls), c => c.StartsWith("DevToDev.CustomEvent(rate_app, [screen_id, settings], [trigered_by, user]"));
        Assert.Contains(UnityEngine.Analytics.Analytics.Events, e => e.Key == "OnUserRateAppFromSettings");
    }

    /// <summary>
    /// A level played from the garden to a win hands its start and its end, with the level's
    /// number and moves, to the analytics stand-ins, each once, and the level's coins as received.
    /// </summary>
    [Fact]
    public void ALevelPlayedFromTheGardenIsTracked()
    {
        TestGame.Run(null, server =>
        {
            Match3PlayTests.Boot(server);
            int events = UnityEngine.Analytics.Analytics.Events.Count, calls = PluginCallLog.Calls.Count;
            int movesLeft = WinLevelOne();

            var tracked = UnityEngine.Analytics.Analytics.Events.Skip(events).ToList();
            Assert.Equal(1, Assert.Single(tracked, e => e.Key == "OnLevelStart").Value["levelId"]);
            var end = Assert.Single(tracked, e => e.Key == "OnLevelEnd").Value;
            Assert.Equal(new object[] { 1, true, movesLeft }, new[] { end["levelId"], end["won"], end["movesLeft"] });
            var sdk = PluginCallLog.Calls.Skip(calls).ToList();
            Assert.Contains("[steps_lim, 20]", Assert.Single(sdk, c => c.StartsWith("DevToDev.CustomEvent(level_setup,")));
            var attempt = Assert.Single(sdk, c => c.StartsWith("DevToDev.CustomEvent(level_attempts2,"));
            Assert.Contains("[level_id, 1]", attempt);
            Assert.Contains("[completed, 1]", attempt);
            Assert.Contains(sdk, c => c.StartsWith("DevToDev.CustomEvent(coins_received, [source_id, LevelComplete]"));
        });
    }

    /// <summary>
    /// Back in the garden from a won level at the settings' reminder level, the Facebook sign-in
    /// is offered with its reward shown and the invite reminder counted.
    /// </summary>
    [Fact]
    public void AWonLevelAtTheReminderLevelOffersTheSignIn()
    {
        TestGame.Run(null, server =>
        {
            Match3PlayTests.Boot(server);
            ResourceManager.GetGameSettings().facebook_reminder_min_level = 2;
            ResourceManager.GetGameSettings().inviteFriendsMinLevel = 2;
            WinLevelOne();
            var signIn = UIMainController.Instance.GetWindow<UIFacebookloginPopUp>("FacebookSignIn");
            TestGame.RunUntil(() => signIn.IsWindowCompletelyOpen(), "no sign-in reminder");
            Assert.Equal("1000", signIn.transform.Find("Reward").GetComponent<TMPro.TMP_Text>().text);
            var progress = Assets.Scripts.Core.StorageController.Instance.Progress;
            Assert.Equal(new[] { 2, 1, 2, 1 }, new[] { progress.LastLevelWithFacebookReminder, progress.FacebookReminderAttemtsCount,
                progress.LastLevelWithInviteFriends, progress.InviteFriendsAttemtsCount });
        });
    }

    /// <summary>
    /// Level 1 played from the garden to a win and back to the garden; gives the moves left at
    /// the win.
    /// </summary>
    static int WinLevelOne()
    {
        Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
        while (!Match3Engine.SessionAssistant.logic.IsCompleteWithoutFly)
            Match3PlayTests.PlayMove(0);
        int movesLeft = Match3Engine.SessionAssistant.MovesCount;
        Match3PlayTests.WinFirstLevelToTheGarden();
        return movesLeft;
    }

    static T OpenFromSettings<T>(string button, string nameId) where T : UIBaseWindow
    {
        var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        var settings = UIMainController.Instance.GetWindow<UISettingsWindow>("Settings");
        if (!settings.IsWindowCompletelyOpen())
        {
            StoryTests.Tap(hud.transform.Find("topElementsAnimation/Settings").gameObject);
            TestGame.RunUntil(() => settings.IsWindowCompletelyOpen(), "the settings did not open");
        }
        StoryTests.Tap(settings.transform.Find(button).gameObject);
        var window = UIMainController.Instance.GetWindow<T>(nameId);
        TestGame.RunUntil(() => window.IsWindowCompletelyOpen(), nameId + " did not open");
        return window;
    }

    sealed class SigningInPlatform : ISocialPlatform, ILocalUser
    {
        public ILocalUser localUser => this;
        public bool authenticated { get; private set; }
        public string id => authenticated ? "gp-3" : "0";
        public void Authenticate(Action<bool> callback) { authenticated = true; callback(true); }
        public void ReportScore(long score, string board, Action<bool> callback) => callback(false);
        public void ReportProgress(string achievementID, double progress, Action<bool> callback) => callback(false);
    }
}
