using System;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SocialPlatforms;
using Xunit;

/// <summary>
/// The jobs of issue 28 played from the start: the Facebook and Play Games sign-ins, the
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
    /// journal opens with the card hidden.
    /// </summary>
    [Fact]
    public void TheJournalsAdCardStaysHiddenWithNoVideoReady()
    {
        TestGame.Run("{\"versions\":{\"latest\":\"0\",\"least\":\"0\",\"EnableAdsOnJournal\":true}}", server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var journal = StoryTests.OpenJournal();
            Assert.True(Assets.Scripts.Core.StorageController.Instance.enableAdsOnJournal);
            Assert.False(journal.AdsOnJournalElement.gameObject.activeSelf);
        });
    }

    /// <summary>
    /// The settings' rate button opens the rating window, told that the player asked from the
    /// settings; its close button closes it.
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
        });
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
