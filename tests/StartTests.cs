using System;
using System.Collections.Generic;
using Assets.Scripts.Core;
using GS.Models.Responses;
using StandInServer;
using UnityEngine;
using UnityEngine.EventSystems;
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
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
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
            // Saves are written off the main thread.
            TestGame.RunUntil(() => (saved = new LocalStorage().GetLocalSaves()) != null && saved.progressData.GetCurrency(SoftCurrencyType.Coins) != 1000,
                "the save was not written");
            Assert.True(SceneLoader.IsLocalSaveExists);
            Assert.Equal(1250, saved.progressData.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(5, saved.progressData.Hearts);
        });
    }

    /// <summary>
    /// A newer optional version stops the boot at the update popup; its Skip, tapped, goes on to the
    /// garden, where no load is pending, the HUD hides and shows, and the server holds the last save.
    /// </summary>
    [Fact]
    public void SkippingAnOptionalUpdateGoesOnToTheGarden()
    {
        TestGame.Run("{\"versions\":{\"latest\":\"999999\",\"least\":\"0\"}}", server =>
        {
            var errors = new List<string>();
            Application.LogCallback onLog = (text, stack, type) => { if (type == LogType.Error) errors.Add(text); };
            Application.logMessageReceived += onLog;
            try
            {
                Program.Boot(server.BaseUrl, "start-key");
                UIUpdatePopup popup = null;
                TestGame.RunUntil(() => { Program.AcceptPrivacyNotice(); return UIMainController.HasInstance && UIMainController.Instance.HasWindow("UpdatePopup")
                    && (popup = UIMainController.Instance.GetWindow<UIUpdatePopup>("UpdatePopup")).IsWindowCompletelyOpen(); }, "the update popup did not open");
                Assert.True(popup.SkipButton.gameObject.activeInHierarchy);
                Assert.False(popup.ExitButton.gameObject.activeInHierarchy);
                Assert.NotEqual("Level_scene", SceneManager.GetActiveScene().name);

                Assert.True(EventSystem.Click(popup.SkipButton.gameObject));
                TestGame.RunUntil(() => TestGame.Ready, "the game did not get ready");
                Host.RunFrames(60);
                Assert.Equal("Level_scene", SceneManager.GetActiveScene().name);
                Assert.False(SceneLoader.Instance.IsLoadingQueue);

                var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                var top = (UITweenMoveAnimation)hud.topElementsAnimation;
                hud.HideHUD();
                Host.RunFrames(30);
                Assert.Equal(top.toPosition, top.TargetElement.anchoredPosition);
                hud.ShowHUD();
                Host.RunFrames(30);
                Assert.Equal(top.fromPosition, top.TargetElement.anchoredPosition);

                ResponseCheck check = null;
                ServerAPI.Check((error, c) => check = c);
                TestGame.RunUntil(() => check != null, "the server did not answer");
                Assert.Equal(check.Check, new LocalStorage().GetLocalSaves().Check);
                Assert.DoesNotContain(errors, e => e.Contains("SaveAll upload failed"));
            }
            finally
            {
                Application.logMessageReceived -= onLog;
            }
        });
    }
}
