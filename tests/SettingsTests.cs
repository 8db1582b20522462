using System.IO;
using System.Linq;
using Assets.Scripts.Core;
using GS.Models.Responses;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The settings and start-up jobs played from the start: the privacy notice, the settings window (sound,
/// music, language), the back key and the quit popup, the save conflict and the asset bundles.
/// </summary>
public class SettingsTests
{
    [Fact]
    public void TheFirstStartShowsThePrivacyNoticeAndItsOkIsKept()
    {
        TestGame.Run(null, server =>
        {
            Program.Boot(server.BaseUrl, "start-key");
            UIBasicInfoPopup notice = null;
            TestGame.RunUntil(() => UIMainController.HasInstance && UIMainController.Instance.HasWindow("BasicInfoPopup")
                && (notice = UIMainController.Instance.GetWindow<UIBasicInfoPopup>("BasicInfoPopup")).IsWindowCompletelyOpen(), "the privacy notice did not show");
            Host.RunFrames(60);
            Assert.False(TestGame.Ready);
            Assert.StartsWith("Welcome!", notice.transform.Find("Text").GetComponent<TMPro.TMP_Text>().text);

            Assert.True(EventSystem.Click(notice.transform.Find("OK").gameObject));
            TestGame.RunUntil(() => TestGame.Ready, "the game did not go on after the notice");
            Assert.False(notice.IsWindowVisible());
            Assert.Equal(1, PlayerPrefs.GetInt(Constants.PLAYER_PREFS_IS_PRIVACY_POLICY_SHOWN));
        });
    }

    /// <summary>
    /// The HUD's settings button opens the settings; music and sound, tapped off, stay off after a
    /// restart; the language menu switches the game to Russian.
    /// </summary>
    [Fact]
    public void TheSettingsTurnSoundOffForGoodAndSwitchTheLanguage()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var settings = OpenSettings();
            Assert.False(settings.transform.Find("Cheats").gameObject.activeSelf);
            Assert.True(EventSystem.Click(settings.transform.Find("Music").gameObject));
            Assert.True(EventSystem.Click(settings.transform.Find("Sound").gameObject));
            Assert.False(AudioManager.Instance.IsMusicOn());
            Assert.False(AudioManager.Instance.uiAudioSource.enabled);

            Assert.True(EventSystem.Click(settings.transform.Find("ReportIssue").gameObject));
            Assert.StartsWith("mailto:support@game-studio.example?subject=Issue%20report&body=", Host.OpenedUrls[Host.OpenedUrls.Count - 1]);

            Assert.True(EventSystem.Click(settings.transform.Find("Language").gameObject));
            Host.RunFrames(2);
            var menu = settings.transform.Find("LanguageMenu");
            Transform russian = null;
            foreach (Transform button in menu)
                if (button.gameObject.activeSelf && button.GetComponent<UILanguageButton>()?.Text.text == "Русский")
                    russian = button;
            Assert.True(EventSystem.Click(russian.gameObject));
            Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
            Assert.Equal("RU", settings.transform.Find("Language/LanguageCode").GetComponent<TMPro.TMP_Text>().text);
            Assert.StartsWith("Доступна", Language.Get("ForcedUpdatePopup.Text", "Common"));

            TestGame.Restart(server);
            Assert.False(AudioManager.Instance.IsMusicOn());
            Assert.False(AudioManager.Instance.IsSoundOn());
            Assert.False(AudioManager.Instance.gameMusic.enabled);
            Assert.False(OpenSettings().transform.Find("Sound").GetComponent<UnityEngine.UI.Toggle>().isOn);
            Language.SwitchLanguage(LanguageCode.EN);
        });
    }

    /// <summary>
    /// Another device saves level 12 on the same account; the journal's save check opens the
    /// resolver, and the server's game, chosen, is reloaded into the garden (the loading screen and the
    /// journal closed) and kept on the server; the journal then lists that game's quest alone.
    /// </summary>
    [Fact]
    public void AServerSaveFromAnotherDeviceIsChosenInTheResolver()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            System.Threading.Thread.Sleep(1100); // a game saved a second after it was made is no longer new
            GameController.Instance.AddRewardCoins(10, CurrencySource.Chest);
            Host.RunFrames(60);
            var other = new LocalStorage().GetLocalSaves();
            other.deviceUniqueId = "another-device";
            other.progressData.Match3Level = 12;
            other.progressData.SetAndAddCurrency(1); // a star for the bridge
            long saved = 0;
            ServerAPI.Check((error, check) => ServerAPI.Save(new GS.Models.Requests.RequestSave
            {
                State = other.ToMsgPack(MonoSingleton<GS.Server>.Instance.serializationContext), Val = other.UpdateCustomValues(), V = 1, Check = check.Check
            }, (e, c) => saved = c));
            TestGame.RunUntil(() => saved != 0, "the other device's save was refused");

            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            EventSystem.Click(hud.transform.Find("journalButtonAnimation/Journal").gameObject);
            UISavesResolver resolver = null;
            TestGame.RunUntil(() => UIMainController.Instance.HasWindow("SavesResolverWindow")
                && (resolver = UIMainController.Instance.GetWindow<UISavesResolver>("SavesResolverWindow")).IsWindowCompletelyOpen(), "the resolver did not open");
            Assert.Equal("1", resolver.currentLevelText.text);
            Assert.Equal("12", resolver.serverLevelText.text);
            Assert.StartsWith("This account", resolver.descriptionText.text);

            string reloaded = null;
            System.Action<string, string> onLoaded = (last, current) => reloaded = current;
            var errors = new System.Collections.Generic.List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Exception || type == LogType.Error) errors.Add(text); };
            SceneLoader.OnSceneWasLoaded += onLoaded;
            Application.logMessageReceived += onLog;
            Assert.True(EventSystem.Click(resolver.transform.Find("Server").gameObject));
            TestGame.RunUntil(() => reloaded == "Level_scene", "the garden was not reloaded");
            Host.RunFrames(180);
            SceneLoader.OnSceneWasLoaded -= onLoaded;
            Application.logMessageReceived -= onLog;
            Assert.Empty(errors);
            Assert.False(SceneLoader.Instance.IsLoadingQueue);
            Assert.Equal(12, StorageController.Instance.Progress.Match3Level);
            Assert.Equal("12", UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").levelMatch3TextElement.text);
            // The reload ends in the garden: the loading screen and the journal closed, the HUD's journal answers.
            var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
            Assert.False(UIMainController.Instance.GetWindow("SceneLoadingScreen").IsWindowVisible());
            Assert.False(journal.IsWindowVisible());
            // Its first open lists the kept game's quest once, not beside the replaced game's rows.
            Assert.Same(journal, StoryTests.OpenJournal());
            Assert.Equal(new[] { "L1Q1FixTheBridge_Tut" }, StoryTests.Rows(journal).Select(x => x.name));
            ResponseCheck serverCheck = null;
            ServerAPI.Check((error, check) => serverCheck = check);
            TestGame.RunUntil(() => serverCheck != null, "the server did not answer");
            Assert.Equal(serverCheck.Check, new LocalStorage().GetLocalSaves().Check);
            // The row buys its quest with the kept game's star.
            StoryTests.Tap(StoryTests.Rows(journal)[0].goCompleteButton);
            Assert.Equal(Language.Get("L1Q1FixTheBridge_Tut.1", "Dialogues"), StoryTests.TapThroughDialogue());
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
        });
    }

    /// <summary>
    /// With the stand-in server listing the shipped bundles, the start loads them, showing the
    /// resources text, and reaches the garden with the settings bundle's game settings, level and
    /// music.
    /// </summary>
    [Fact]
    public void TheStartWithBundlesReadsTheirSettingsLevelsAndMusic()
    {
        TestGame.Run("{}", server =>
        {
            var bundles = Path.Combine(Host.PersistentPath + "-server", "bundles"); // TestGame's server data
            Directory.CreateDirectory(bundles);
            foreach (var file in Directory.GetFiles(Path.Combine(Host.AssetsPath, "..", "stubs", "GameServer", "data", "bundles")))
                File.Copy(file, Path.Combine(bundles, Path.GetFileName(file)));
            var texts = new System.Collections.Generic.HashSet<string>();
            Program.Boot(server.BaseUrl, "start-key");
            TestGame.RunUntil(() =>
            {
                Program.AcceptPrivacyNotice();
                if (UIMainController.HasInstance && UIMainController.Instance.HasWindow("SceneLoadingScreen"))
                    texts.Add(UIMainController.Instance.GetWindow<UISceneLoadingScreen>("SceneLoadingScreen").modeText.text);
                return TestGame.Ready;
            }, "the game did not get ready");
            Host.RunFrames(60);

            Assert.Contains("Loading resources", texts);
            Assert.True(AssetBundlesLoader.Instance.IsAssetBundleLoaded("settings"));
            Assert.Same(AssetBundlesLoader.Instance.GetBundleAssetByName<GameSettings>("settings", "GameSettings"), ResourceManager.GetGameSettings());
            Assert.NotNull(Match3Engine.LevelLoadController.GetFieldData(1));
            Assert.Equal("theme", AudioManager.Instance.gameMusic.clip.name);
            Assert.True(AudioManager.Instance.gameMusic.isPlaying);
            Assert.Equal("Claim", Language.Get("RewardChest.Claim", "Common"));
        });
    }

    /// <summary>
    /// Cheats on by the general settings: the UI root loads the debug panel and the settings show
    /// their cheats.
    /// </summary>
    [Fact]
    public void CheatsOnLoadTheDebugPanel()
    {
        TestGame.Run(null, server =>
        {
            JsonUtility.FromJsonOverwrite("{\"_isEnableCheats\":true}", ResourceManager.GetGeneralSettings());
            TestGame.Boot(server);
            Assert.NotNull(UIMainController.Instance.transform.Find("DebugPanel/DebugSettings(Clone)"));
            Assert.True(UIMainController.Instance.transform.Find("DebugInfo").gameObject.activeSelf);
            Assert.True(OpenSettings().transform.Find("Cheats").gameObject.activeSelf);
        });
    }

    /// <summary>
    /// The back key in the garden asks first; the quit popup's quit ends the run with the game saved.
    /// </summary>
    [Fact]
    public void TheQuitPopupEndsTheRunWithTheGameSaved()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            StorageController.Instance.Progress.Hearts = 3;
            Host.SetKey(KeyCode.Escape, true);
            Host.RunFrames(1);
            Host.SetKey(KeyCode.Escape, false);
            Host.RunFrames(30);
            var popup = UIMainController.Instance.GetWindow("QuitGamePopup");
            Assert.True(popup.IsWindowCompletelyOpen());
            Assert.False(Host.QuitRequested);
            Assert.True(EventSystem.Click(popup.transform.Find("Quit").gameObject));
            Assert.True(Host.QuitRequested);
            Assert.Equal(3, new LocalStorage().GetLocalSaves().progressData.Hearts);
        });
    }

    static UISettingsWindow OpenSettings()
    {
        var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
        Assert.True(EventSystem.Click(hud.transform.Find("topElementsAnimation/Settings").gameObject));
        Host.RunFrames(30);
        var settings = UIMainController.Instance.GetWindow<UISettingsWindow>("Settings");
        Assert.True(settings.IsWindowCompletelyOpen());
        return settings;
    }
}
