using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using Assets.Scripts.Core;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Boots the game through the start (player/Program.Boot) against the stand-in server, as a new
/// process would, for the tests that play from the start.
/// </summary>
internal static class TestGame
{
    internal static bool Ready;

    /// <summary>
    /// Starts the stand-in server (with the given server.json, if any) on a free port and runs the
    /// test as a new process would start: no storage holder (it keeps its save folder), no server
    /// client (it keeps its account), no cached settings, the Facebook SDK not initialized, and a
    /// save folder of its own.
    /// </summary>
    internal static void Run(string serverJson, Action<ServerHost> test)
    {
        NewProcess();
        string persistent = Host.PersistentPath;
        Host.PersistentPath = Path.Combine(Path.GetTempPath(), "start-test-" + Guid.NewGuid().ToString("N"));
        string data = null;
        if (serverJson != null)
        {
            data = Host.PersistentPath + "-server";
            Directory.CreateDirectory(data);
            File.WriteAllText(Path.Combine(data, "server.json"), serverJson);
        }
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        Ready = false;
        Action onReady = () => Ready = true;
        GameController.OnGameReady += onReady;
        try
        {
            using (var server = ServerHost.Start(port, "start-key", data))
                test(server);
        }
        finally
        {
            GameController.OnGameReady -= onReady;
            Host.Reset();
            ConstantsNetwork.ServerKey = string.Empty;
            Directory.Delete(Host.PersistentPath, true);
            if (data != null) Directory.Delete(data, true);
            Host.PersistentPath = persistent;
        }
    }

    internal static void RunUntil(Func<bool> done, string failure)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 30)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        Assert.True(done(), failure);
    }

    // What a new process starts without: objects, the storage holder, the server client, cached
    // settings, the Facebook SDK's init, the store's connection and its ready flag, a group event's
    // level group.
    private static void NewProcess()
    {
        Host.Reset();
        Match3Engine.LevelLoadController.AdditionGroup = null;
        foreach (var name in new[] { "_mStoreController", "_mStoreExtensionProvider" })
            typeof(MobileStorePaymentSystem).GetField(name, System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        IapController.IsInit = false;
        typeof(GlobalStorageController).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        typeof(GameServer).GetField("_instance", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
        ResourceManager.ClearCache();
        typeof(Facebook.Unity.FB).GetProperty("IsInitialized").SetValue(null, false);
        // An earlier game's scene listeners (its GameController's, its AudioManager's) are gone too.
        foreach (var field in typeof(SceneLoader).GetFields(System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static))
            if (typeof(Delegate).IsAssignableFrom(field.FieldType)) field.SetValue(null, null);
    }

    /// <summary>
    /// Starts the game again on the same device (save folder) and server, as a second run would.
    /// </summary>
    internal static void Restart(ServerHost server)
    {
        NewProcess();
        Ready = false;
        Boot(server);
    }

    internal static void Boot(ServerHost server)
    {
        Program.Boot(server.BaseUrl, "start-key");
        RunUntil(() => { Program.AcceptPrivacyNotice(); return Ready; }, "the game did not get ready");
        Host.RunFrames(60);
    }
}
