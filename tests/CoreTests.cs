using System;
using System.IO;
using System.Reflection;
using Assets.Scripts.Core;
using UnityEngine;
using Xunit;

/// <summary>
/// The core game classes over one run and the next. Each test has its own persistentDataPath;
/// NextRun drops what a new process would not have: scene objects, PlayerPrefs in memory, the
/// storage holder (GlobalStorageController) and the language chosen in memory.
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
        Host.AssetsPath = null;
        Directory.Delete(_folder, true);
    }

    private static void NextRun()
    {
        Host.Reset();
        SetStatic(typeof(GlobalStorageController), "_instance", null);
        SetStatic(typeof(Language), "_current", null);
    }

    private static void SetStatic(Type type, string field, object value)
    {
        type.GetField(field, BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, value);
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
}
