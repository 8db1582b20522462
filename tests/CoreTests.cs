using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using Assets.Scripts.Core;
using StandInServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The core game classes over one run and the next. Each test has its own persistentDataPath;
/// NextRun drops what a new process would not have: scene objects, PlayerPrefs in memory, the
/// storage holder (GlobalStorageController), the language chosen in memory and the assets and
/// texts cached by ResourceManager and Language.
/// </summary>
public class CoreTests : IDisposable
{
    private readonly string _folder = Path.Combine(Path.GetTempPath(), "core-tests-" + Guid.NewGuid().ToString("N"));

    public CoreTests()
    {
        Host.PersistentPath = _folder;
        NextRun();
    }

    public void Dispose()
    {
        NextRun();
        Host.PersistentPath = null;
        if (Directory.Exists(_folder))
            Directory.Delete(_folder, true);
    }

    private static void NextRun()
    {
        Host.Reset();
        SetStatic(typeof(GlobalStorageController), "_instance", null);
        SetStatic(typeof(Language), "_current", null);
        // Assets held over from an earlier run were destroyed by Host.Reset.
        ((System.Collections.IDictionary) Static(typeof(ResourceManager), "_cache").GetValue(null)).Clear();
        ((System.Collections.IDictionary) Static(typeof(Language), "_sheets").GetValue(null)).Clear();
    }

    private static FieldInfo Static(Type type, string field)
    {
        return type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic);
    }

    private static void SetStatic(Type type, string field, object value)
    {
        Static(type, field).SetValue(null, value);
    }

    private static int FreePort()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        return port;
    }

    /// <summary>
    /// Points GeneralSettings' server address (every environment) at url.
    /// </summary>
    private static void PointServerAt(string url)
    {
        typeof(GeneralSettings).GetField("_serverBaseUrl", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(ResourceManager.GetGeneralSettings(), new[] { url, url, url, url, url });
    }

    private static void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), "no callback");
    }

    private static void GetBundleList()
    {
        bool done = false;
        AssetBundlesLoader.GetBundleList(() => done = true);
        RunUntil(() => done);
    }

    private static string SaveFile
    {
        get { return Path.Combine(Application.persistentDataPath, "data.json"); }
    }

    /// <summary>
    /// A purchase that IAPHistory records is saved at once, to a file that is not plain text, and
    /// a new StorageController reads it back on the next run, with the save time of that run.
    /// </summary>
    [Fact]
    public void PurchaseIsSavedEncryptedAndReadBackOnTheNextRun()
    {
        StorageController.Instance.ReadAll();
        StorageController.Instance.IAPHistory.AddNewPurchase("pack_small", 4.99f, 2);
        int saveTime = StorageController.Instance.Progress.SaveTime;
        Assert.DoesNotContain("pack_small", File.ReadAllText(SaveFile));

        NextRun();
        SaveUserData save = StorageController.Instance.ReadAll();
        Assert.True(StorageController.Instance.isReady);
        Assert.Equal("pack_small", Assert.Single(save.iapData.IAPHistory.Items).ProductKey);
        Assert.Equal(4.99f, StorageController.Instance.IAPHistory.TotalMoneySpent);
        Assert.Equal(saveTime, StorageController.Instance.GetLastSessionTime());
    }

    /// <summary>
    /// A save file that LocalStorage cannot decrypt (written under another pass phrase) gives a
    /// fresh save instead of an error.
    /// </summary>
    [Fact]
    public void SaveFileUnderAnotherKeyGivesAFreshSave()
    {
        var other = new SaveUserData();
        other.progressData.Match3Level = 42;
        File.WriteAllText(SaveFile, EncryptStringSample.StringCipher.Encrypt(other.ToJson(), "another pass phrase"));

        Assert.NotEqual(42, StorageController.Instance.ReadAll().progressData.Match3Level);
    }

    /// <summary>
    /// While the game rebuilds its state from the save (WaitForReapply), a save is held back and
    /// written when the flag is lowered; a forced save is written at once.
    /// </summary>
    [Fact]
    public void SaveDuringReapplyWaitsUntilLoweredUnlessForced()
    {
        StorageController storage = StorageController.Instance;
        storage.ReadAll();
        int saves = 0;
        storage.OnSaveAllComplete += () => saves++;

        storage.WaitForReapply = true;
        storage.Progress.Match3Level = 5;
        storage.SaveAll(false);
        Assert.False(File.Exists(SaveFile));
        Assert.Equal(0, saves);

        storage.SaveAll(false, true);
        Assert.True(File.Exists(SaveFile));
        Assert.Equal(1, saves);

        storage.Progress.Match3Level = 6;
        storage.SaveAll(false);
        storage.WaitForReapply = false;
        Assert.Equal(2, saves);
        NextRun();
        Assert.Equal(6, StorageController.Instance.ReadAll().progressData.Match3Level);
    }

    /// <summary>
    /// The lives timer text follows the language switched to, the choice stays for the next run,
    /// and a key that no sheet holds is shown as itself.
    /// </summary>
    [Fact]
    public void LivesTimeIsLocalizedAndTheChosenLanguageStays()
    {
        Language.SwitchLanguage(LanguageCode.EN);
        Assert.Equal("1h 30m", new UnlimitedLivesReward(90).GetUIText());
        Language.SwitchLanguage(LanguageCode.RU);
        Assert.Equal("1ч 30м", new UnlimitedLivesReward(90).GetUIText());

        NextRun();
        Assert.Equal(LanguageCode.RU, Language.CurrentLanguage());
        Assert.Equal("2ч", UnlimitedLivesReward.GetLeftTime(120));
        Assert.True(Language.Has("TimerFormat.Days"));
        Assert.False(Language.Has("No.Such.Key"));
        Assert.Equal("No.Such.Key", Language.Get("No.Such.Key", "Common"));
    }

    /// <summary>
    /// The bundle list comes from the server that GeneralSettings names and is kept; on a later
    /// run without the server the kept list is used, so bundles stay on.
    /// </summary>
    [Fact]
    public void BundleListFromTheServerIsUsedOnAnOfflineRun()
    {
        string data = Path.Combine(_folder, "server");
        Directory.CreateDirectory(Path.Combine(data, "bundles"));
        File.WriteAllText(Path.Combine(data, "bundles", "settings_v1"), "settings");
        using (ServerHost server = ServerHost.Start(FreePort(), string.Empty, data))
        {
            PointServerAt(server.BaseUrl);
            Assert.True(AssetBundlesLoader.Instance.IsBundlesDisabled());
            GetBundleList();
            Assert.Equal("settings_v1", AssetBundlesLoader.Instance.GetServerBundleParams("settings").fileName);
        }

        NextRun();
        PointServerAt("http://127.0.0.1:" + FreePort());
        GetBundleList();
        Assert.False(AssetBundlesLoader.Instance.IsBundlesDisabled());
        Assert.Equal("settings_v1", AssetBundlesLoader.Instance.GetServerBundleParams("settings").fileName);
    }

    /// <summary>
    /// A serialized bundle reference whose bundle is not loaded gives the asset from Resources
    /// when its path lies in a Resources folder, and nothing otherwise.
    /// </summary>
    [Fact]
    public void BundleAssetComesFromResourcesWhileItsBundleIsNotLoaded()
    {
        var inResources = JsonUtility.FromJson<AssetBundleObject<TextAsset>>("{\"bundleName\":\"settings\",\"bundlePath\":\"Assets/Resources/StoreProductsData.txt\"}");
        Assert.Equal(ResourceManager.GetProductData().text, inResources.GetSource().text);
        var elsewhere = JsonUtility.FromJson<AssetBundleObject<TextAsset>>("{\"bundleName\":\"settings\",\"bundlePath\":\"Assets/Prefabs/StoreProductsData.txt\"}");
        Assert.Null(elsewhere.GetSource());
    }

    /// <summary>
    /// The game server client takes its address from GeneralSettings, the entry of the current
    /// environment, with the API folder added.
    /// </summary>
    [Fact]
    public void ServerAddressIsTheEnvironmentsEntryOfGeneralSettings()
    {
        GeneralSettings settings = ResourceManager.GetGeneralSettings();
        typeof(GeneralSettings).GetField("_serverBaseUrl", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(settings, new[] { "http://127.0.0.1:1", "http://127.0.0.1:2", "http://127.0.0.1:3", "http://127.0.0.1:4/" });
        settings.environment = GeneralSettings.EEnvironment.Staging;
        Assert.Equal("http://127.0.0.1:3/api/", GS.Server.Instance.BaseUrl);
        settings.environment = GeneralSettings.EEnvironment.Production;
        Assert.Equal("http://127.0.0.1:4/api/", ConstantsNetwork.GetApiReqURL());
    }

    /// <summary>
    /// Dates written as yyyyMMdd (level balance dates) and Unix seconds: a number that is no date
    /// gives the epoch, local times convert to the same instant, and exactly one time of day holds.
    /// </summary>
    [Fact]
    public void DateRules()
    {
        Assert.Equal(new DateTime(2019, 3, 15), DateTimeUtils.ParseIntDate(20190315));
        Assert.Equal(DateTimeUtils.UnixTimeToDateTime(0), DateTimeUtils.ParseIntDate(20190230));
        DateTime utc = new DateTime(2020, 6, 1, 12, 30, 15, DateTimeKind.Utc);
        int unix = DateTimeUtils.DateTimeToUnixTime(utc);
        Assert.Equal(1591014615, unix);
        Assert.Equal(unix, DateTimeUtils.DateTimeToUnixTime(utc.ToLocalTime()));
        Assert.Equal(utc, DateTimeUtils.UnixTimeToDateTime(unix));
        int holds = 0;
        foreach (TimeOfDay time in Enum.GetValues(typeof(TimeOfDay)))
            if (DateTimeUtils.IsTimeOfDay(time)) holds++;
        Assert.Equal(1, holds);
    }

    /// <summary>
    /// A scene that brings a second copy of a singleton (a scene loaded again) keeps the first:
    /// the copy removes its own object and the saved state stays with the first.
    /// </summary>
    [Fact]
    public void SecondSingletonInTheSceneRemovesItself()
    {
        StorageController first = StorageController.Instance;
        first.ReadAll();
        StorageController second = new GameObject("again").AddComponent<StorageController>();
        Host.RunFrames(1);
        Assert.True(second == null);
        Assert.Same(first, StorageController.Instance);
        Assert.True(StorageController.Instance.isReady);
    }

    private static void SetField(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
    }

    /// <summary>
    /// The settings' language menu, with a button template as its scene object holds it.
    /// </summary>
    private static UIChangeLanguageMenu LanguageMenu()
    {
        var styles = ScriptableObject.CreateInstance<TextStyleLocalized>();
        styles.defaultTextStyles = new TextStyleBase[0];
        var menu = new GameObject("LanguageMenu").AddComponent<UIChangeLanguageMenu>();
        var template = new GameObject("LanguageButton");
        template.transform.SetParent(menu.transform);
        var button = template.AddComponent<UILanguageButton>();
        SetField(button, "textStylesSO", styles);
        button.Text = new GameObject("Text").AddComponent<TextMeshProUGUI>();
        button.Text.transform.SetParent(template.transform);
        button.mark = new GameObject("Mark");
        button.mark.transform.SetParent(template.transform);
        button.ToggleBtn = template.AddComponent<Button>();
        SetField(menu, "_languageBtnTmplate", template);
        Host.RunFrames(1);
        return menu;
    }

    /// <summary>
    /// The language menu lists the offered languages by their own names with the saved one
    /// marked; pressing another switches the texts and moves the mark.
    /// </summary>
    [Fact]
    public void LanguageMenuMarksTheSavedLanguageAndSwitches()
    {
        Language.SwitchLanguage(LanguageCode.RU);
        UIChangeLanguageMenu menu = LanguageMenu();
        UILanguageButton[] buttons = menu.GetComponentsInChildren<UILanguageButton>();
        Assert.Equal(Language.languageFilter.Count, buttons.Length);
        UILanguageButton english = Array.Find(buttons, b => b.languageCode == LanguageCode.EN);
        UILanguageButton russian = Array.Find(buttons, b => b.languageCode == LanguageCode.RU);
        Assert.Equal("English", english.Text.text);
        Assert.True(russian.Active);
        Assert.False(english.Active);

        english.ToggleBtn.onClick.Invoke();
        Assert.Equal(LanguageCode.EN, Language.CurrentLanguage());
        Assert.True(english.Active);
        Assert.False(russian.Active);
        Assert.Equal("45m", UnlimitedLivesReward.GetLeftTime(45));
    }
}
