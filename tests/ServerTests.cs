/*
 * These tests start a local server on a free loopback port for each test instance. They point the
 * game's server address at it through reflection and set the shared signing key; Dispose clears
 * that state again. Each test sends requests through ServerAPI and records the result in a local
 * variable from the callback, while RunUntil pumps Host frames until that variable is set. Login
 * must come first, because it puts the session on Server.Instance before Check, Save or Load are
 * called. A save needs the current check value and returns a new one.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using GS;
using GS.Models.Requests;
using GS.Models.Responses;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// The game's server client (ServerAPI over GS.Server) against the stand-in server, started here on
/// a free 127.0.0.1 port; the game's setting (GeneralSettings' server address) points at it.
/// </summary>
public class ServerTests : IDisposable
{
    private const string Key = "test-key";
    private readonly ServerHost _server;

    public ServerTests()
    {
        // Resetting here and in Dispose starts every test from the same Host state, whatever the
        // previous test left behind.
        Host.Reset();
        // Binding to port 0 lets the OS pick a free port. The listener is stopped so that
        // ServerHost can bind that port.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint) probe.LocalEndpoint).Port;
        probe.Stop();
        _server = ServerHost.Start(port, Key);
        string url = _server.BaseUrl.TrimEnd('/');
        typeof(GeneralSettings).GetField("_serverBaseUrl", BindingFlags.Instance | BindingFlags.NonPublic)
            .SetValue(ResourceManager.GetGeneralSettings(), new[] { url, url, url, url, url });
        // Requests are signed with this key, so the server accepts them only while it matches the
        // key passed to ServerHost.Start.
        ConstantsNetwork.ServerKey = Key;
    }

    public void Dispose()
    {
        Host.Reset();
        // Cleared so later tests do not sign with this key.
        ConstantsNetwork.ServerKey = string.Empty;
        _server.Dispose();
    }

    /// <summary>
    /// Runs frames until the callback has been called (10 s at most).
    /// </summary>
    private static void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done() && clock.Elapsed.TotalSeconds < 10)
        {
            Host.RunFrames(1);
            System.Threading.Thread.Sleep(1);
        }
        // Checked again after the loop, so a 10-second timeout fails with this message.
        Assert.True(done(), "no reply from the stand-in server");
    }

    private static ResponseLogin LogIn()
    {
        ServerError error = null;
        ResponseLogin login = null;
        // Falling back to an empty response keeps login non-null on error, so RunUntil ends and
        // Assert.Null reports the error instead of timing out.
        ServerAPI.Login(RequestLogin.CreateFrom(null, new UserAccountData(), false), (e, r) => { error = e; login = r ?? new ResponseLogin(); });
        RunUntil(() => login != null);
        Assert.Null(error);
        Server.Instance.SetSession(login.Session);
        return login;
    }

    private static long GetCheck()
    {
        ResponseCheck check = null;
        ServerAPI.Check((e, r) => { Assert.Null(e); check = r; });
        RunUntil(() => check != null);
        return check.Check;
    }

    [Fact]
    public void LogsInSavesProgressAndLoadsItBack()
    {
        ResponseLogin login = LogIn();
        Assert.NotEqual(0UL, login.Id);
        Assert.False(string.IsNullOrEmpty(login.Session));

        long check = GetCheck();
        var save = new SaveUserData();
        save.progressData.Match3Level = 7;
        var context = Server.Instance.serializationContext;
        long newCheck = 0;
        ServerAPI.Save(new RequestSave { State = save.ToMsgPack(context), Val = save.UpdateCustomValues(), Check = check, V = 1 },
            (e, c) => { Assert.Null(e); newCheck = c; });
        // A value of 0 means no reply has arrived yet.
        RunUntil(() => newCheck != 0);
        Assert.NotEqual(check, newCheck);

        ResponseLoad load = null;
        ServerAPI.Load(0, (e, r) => { Assert.Null(e); load = r; });
        RunUntil(() => load != null);
        Assert.Equal(newCheck, load.Check);
        Assert.Equal(1, load.V);
        Assert.Equal(7, SaveUserData.FromMsgPack(load.State, context).progressData.Match3Level);

        // With the check the server issued, the client holds that save already: no state comes.
        load = null;
        ServerAPI.Load(newCheck, (e, r) => load = r);
        RunUntil(() => load != null);
        Assert.Null(load.State);
    }

    [Fact]
    public void SaveWithAnOutdatedCheckIsRefused()
    {
        LogIn();
        long check = GetCheck();
        ServerError error = null;
        // Sends a check one above the issued value (for example 6 when the server holds 5), so it
        // cannot match.
        ServerAPI.Save(new RequestSave { State = new byte[] { 1 }, Check = check + 1, V = 1 }, (e, c) => error = e);
        RunUntil(() => error != null);
        Assert.Equal(ErrorCode.StateCheckMismatch, error.GetErrorCode());
    }

    [Fact]
    public void RequestSignedWithAnotherKeyIsRefused()
    {
        // The server still expects "test-key", so the signature fails; Dispose clears this key
        // afterwards.
        ConstantsNetwork.ServerKey = "another-key";
        ServerError error = null;
        ServerAPI.Login(RequestLogin.CreateFrom(null, new UserAccountData(), false), (e, r) => error = e);
        RunUntil(() => error != null);
        Assert.Equal(ErrorCode.InvalidSignature, error.GetErrorCode());
    }
}
