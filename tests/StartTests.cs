using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Core;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start (player/) boots the game against the stand-in server, started here on a free port:
/// login, a new game created and saved, the garden loaded and the game ready.
/// </summary>
public class StartTests
{
    [Fact]
    public void BootReachesTheGardenWithSavedProgress()
    {
        Host.Reset();
        // A new process has no storage holder (it keeps its save folder), no server client (it
        // keeps its account) and no cached settings.
        typeof(GlobalStorageController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(GameServer).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        ResourceManager.ClearCache();
        // A start begins with the Facebook SDK not initialized (the boot waits for its init), as in a new process.
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
        string persistent = Host.PersistentPath;
        Host.PersistentPath = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        bool ready = false;
        Action onReady = () => ready = true;
        GameController.OnGameReady += onReady;
        try
        {
            using (var server = ServerHost.Start(port, "start-key"))
            {
                Boot(server, ref ready);
                Assert.Equal("Level_scene", SceneManager.GetActiveScene().name);
                Assert.True(GameController.Instance.GameStarted);
                Assert.Equal(UIBaseWindow.WindowState.Open, UIMainController.Instance.GetWindow("GameUI").CurrentWindowState);
                Assert.Equal(UIBaseWindow.WindowState.Closed, UIMainController.Instance.GetWindow("SceneLoadingScreen").CurrentWindowState);
                Assert.True(StorageController.Instance.isReady);
                Assert.Equal(5, StorageController.Instance.Progress.Hearts);
                Assert.Equal(1000, StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins));
                Assert.False(string.IsNullOrEmpty(GameServer.Instance.GetActualId));

                // What the game saved on the device reads back as the progress it plays with.
                GameController.Instance.AddRewardCoins(250, CurrencySource.Chest);
                SaveUserData saved = null;
                var clock = Stopwatch.StartNew();
                while (clock.Elapsed.TotalSeconds < 5 && (saved == null || saved.progressData.GetCurrency(SoftCurrencyType.Coins) == 1000))
                {
                    Host.RunFrames(1);
                    System.Threading.Thread.Sleep(10);
                    saved = new LocalStorage().GetLocalSaves(); // saves are written off the main thread
                }
                Assert.True(SceneLoader.IsLocalSaveExists);
                Assert.Equal(1250, saved.progressData.GetCurrency(SoftCurrencyType.Coins));
                Assert.Equal(5, saved.progressData.Hearts);
            }
        }
        finally
        {
            GameController.OnGameReady -= onReady;
            Host.Reset();
            ConstantsNetwork.ServerKey = string.Empty;
            Directory.Delete(Host.PersistentPath, true);
            Host.PersistentPath = persistent;
        }
    }

    private static void Boot(ServerHost server, ref bool ready)
    {
        ready = false;
        Program.Boot(server.BaseUrl, "start-key");
        var clock = Stopwatch.StartNew();
        while (!ready && clock.Elapsed.TotalSeconds < 30)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(ready, "the game did not get ready");
        Host.RunFrames(60);
    }
}
