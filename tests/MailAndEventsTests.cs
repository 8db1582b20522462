using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// Mail, the daily bonus, events, tournaments, achievements and notifications, with the game
/// booted through the start against the stand-in server.
/// </summary>
public class MailAndEventsTests
{
    /// <summary>
    /// A mail shows the HUD's mail notification; its tap opens the lives inbox with the mail's row,
    /// whose tap claims it: the reward is paid once and the inbox closes empty.
    /// </summary>
    [Fact]
    public void MailClaimedFromTheInboxPaysOnce()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            GameController.Instance.AddMail("achv_BuyLive");
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var mail = hud.notificationsPanel.mailsNotificationElement;
            Assert.True(mail.gameObject.activeInHierarchy);
            Tap(mail.button.transform);
            var inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
            Assert.True(inbox.IsWindowVisible());
            var row = inbox.RequestsContainer.GetAllItems().Values.Single();
            Assert.Equal("Achievement reward", row.NameTextElement.text);
            Assert.Equal("icon_mail", row.iconImage.sprite.name);
            Tap(row.transform, "Button");
            Host.RunFrames(120);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.False(inbox.IsWindowVisible());
            Assert.Empty(GameController.Instance.GetMailIds());
            Assert.False(mail.gameObject.activeSelf);

            GameController.Instance.ClaimMail(GameController.Instance.MailSystem.GetMailById("achv_BuyLive"));
            Host.RunFrames(120);
            Assert.Equal(coins + 100, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        });
    }

    /// <summary>
    /// A player past level 2 coming back on a new day gets the daily bonus once the loading screen
    /// has closed: today is the day after the last one collected, and its collect pays that day
    /// once; a check on the same day offers nothing.
    /// </summary>
    [Fact]
    public void DailyBonusShowsOnANewDayAndPaysOnce()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            var progress = StorageController.Instance.Progress;
            progress.Match3Level = 3;
            progress.LastDailyBonusDay = 1;
            progress.LastDailyBonusShowTime = DateTimeUtils.GetCurrentTime() - 25 * 3600;
            StorageController.Instance.SaveAll();
            TestGame.Restart(server);
            var window = UIMainController.Instance.GetWindow<UIDailyBonusWindow>("DailyBonus");
            TestGame.RunUntil(() => window.IsWindowVisible(), "no daily bonus");
            var days = window.GetComponentsInChildren<UIDailyBonusReward>();
            Assert.Equal(7, days.Length);
            var today = days[1].GetComponentsInChildren<TMPro.TMP_Text>().Where(t => t.gameObject.activeSelf).Select(t => t.text).ToList();
            Assert.Equal(new[] { "Day 2", "75" }, today);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Tap(window.transform, "Collect");
            Host.RunFrames(120);
            Assert.False(window.IsWindowVisible());
            Assert.Equal(coins + 75, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(2, StorageController.Instance.Progress.LastDailyBonusDay);

            GameController.Instance.DailyBonus.CheckDailyBonus(0);
            Host.RunFrames(30);
            Assert.False(window.IsWindowVisible());
        });
    }

    /// <summary>
    /// Leaving the game (the app paused) schedules the hearts-full reminder with its title and text
    /// at the time the last missing heart comes back.
    /// </summary>
    [Fact]
    public void LeavingTheGameSchedulesTheHeartsNotification()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var log = new System.Collections.Generic.List<string>();
            Application.logMessageReceived += (text, stack, type) => log.Add(text);
            GameController.Instance.TrySubstractHeart(false);
            Host.RunFrames(1);
            int time;
            Assert.True(GameController.Instance.IsWaitingForNextHeart(out time));
            Assert.DoesNotContain(log, l => l.StartsWith("[AndroidNotificationSystem]"));
            Host.Pause(true);
            Assert.Contains($"[AndroidNotificationSystem] Lives are full! at {time} (ic_heart_recovered): Your lives are restored. Come back and play!", log);
        });
    }

    /// <summary>
    /// A line event that the server serves starts at the boot: its notification sits at its
    /// anchor on the HUD, and a tap on it opens the event's popup with the line's level points,
    /// whose play starts the line's level. Each level won on the field moves the line on, and back
    /// in the garden the event lets the next one start; reaching level 3 pays its coin pack. The
    /// fourth level given up (out of moves, closed) asks at check point 3, whose exit sets the line
    /// back to 3 without paying the pack again.
    /// </summary>
    [Fact]
    public void ServedLineEventIsPlayedToACheckPointAndPaysItsPackOnce()
    {
        long now = DateTimeUtils.GetCurrentTime();
        TestGame.Run("{\"events\":[{\"id\":\"LineEvent\",\"s\":" + (now - 60) + ",\"e\":" + (now + 86400) + "}]}", server =>
        {
            Match3PlayTests.Boot(server);
            var item = (LineEvent.LineEventItem) GameController.Instance.EventController.GetByKey("LineEvent");
            Assert.True(item.IsStarted());
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var notification = hud.eventNotificationController.notifications["LineEvent"];
            Assert.Equal("RightMiddle", notification.transform.parent.name);
            Tap(notification.transform);
            var popup = UIMainController.Instance.GetWindow<UILevelsEventPopup>("LevelsEventPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal(5, popup.levelPoints.GetComponentsInChildren<UILevelPointStateElement>().Length);
            Assert.Equal(2, popup.giftPoints.GetComponentsInChildren<UIBaseProduct>().Length);

            int packs = 0;
            for (int level = 1; level <= 4; level++)
            {
                packs += BackToTheLinePopup();
                Tap(popup.transform, "Play");
                Assert.False(popup.IsWindowVisible());
                var tasks = Match3PlayTests.Window<UIMatch3TaskWindow>("TasksForLevel");
                Assert.Equal("Level " + level, tasks.LevelNum.text);
                Match3PlayTests.StartLevel(tasks);
                Assert.Equal("LineEvent", Match3Engine.LevelLoadController.LevelKey);
                Assert.Equal(15, Match3Engine.SessionAssistant.MovesCount);
                int colour = Match3Engine.SessionAssistant.logic.TaskList[0].TargetId;
                if (level == 4)
                {
                    Match3Engine.SessionAssistant.MovesCount = 1;
                    Match3PlayTests.PlayMove(colour, avoid: true);
                    break;
                }
                Match3PlayTests.WinLevelToTheGarden(colour);
                Assert.False(UIMainController.Instance.GetWindow("Match3Alice").IsWindowVisible());
                Assert.Equal(level + 1, item.CurrentLevel);
            }
            Assert.Equal(1, packs);
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);

            var outOfMoves = Match3PlayTests.Window<UIOutOfMovesWindow>("OutOfMoves");
            TestGame.RunUntil(() => outOfMoves.IsWindowCompletelyOpen(), "no OutOfMoves");
            Match3PlayTests.Click(outOfMoves, "Close");
            var checkPoint = UIMainController.Instance.GetWindow("CheckPointPopup");
            TestGame.RunUntil(() => checkPoint.IsWindowCompletelyOpen(), "no check point");
            Tap(checkPoint.transform, "Exit");
            TestGame.RunUntil(() => SceneLoader.Instance.CurrentSceneName == "Level_scene" && !SceneLoader.Instance.IsLoadingQueue, "no way back to the garden");
            Assert.Equal(0, BackToTheLinePopup());
            Assert.Equal(3, item.CurrentLevel);
            Assert.Equal(3, GameController.Instance.GetMatch3Data("LineEvent", Match3Engine.Match2Type.Event).level);
            Assert.Equal(coins, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
        });
    }

    /// <summary>
    /// Back in the garden, taps away what shows (achievements, the journal, the line's coin pack,
    /// opened and collected: 100 coins paid) until the line event's popup is open, tapping the
    /// event's notification once nothing else is; gives the coin packs collected.
    /// </summary>
    private static int BackToTheLinePopup()
    {
        var popup = UIMainController.Instance.GetWindow("LevelsEventPopup");
        var chest = UIMainController.Instance.GetWindow<UIRewardChestPopup>("RewardChestPopup");
        int packs = 0;
        for (int i = 0; i < 40 && !popup.IsWindowCompletelyOpen(); i++)
        {
            Host.RunFrames(30);
            var shown = UIMainController.Instance.OpenedWindows.FirstOrDefault(w => w.nameId != "GameUI" && w.nameId != "RewardDisplayer" && w.nameId != "LevelsEventPopup");
            if (chest.IsWindowCompletelyOpen())
            {
                int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
                StoryTests.Tap(chest.OpenButton);
                StoryTests.Tap(chest.CollectButton);
                TestGame.RunUntil(() => GameController.Instance.GetCurrency(SoftCurrencyType.Coins) == coins + 100, "the pack's coins were not paid");
                packs++;
            }
            else if (shown != null)
                Tap(shown.transform, shown.nameId == "Journal" ? "Close" : "Background");
            else if (!popup.IsWindowVisible())
                Tap(UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").eventNotificationController.notifications["LineEvent"].transform);
        }
        return packs;
    }

    /// <summary>
    /// A first life bought (hearts, then buy in GetMoreLives) completes the first tier of its
    /// achievement: its reward mail arrives, the unlocked popup shows its title, and a tap
    /// continues.
    /// </summary>
    [Fact]
    public void AchievementCompletedShowsItsPopupAndMailsItsReward()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            GameController.Instance.TrySubstractHeart(false);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Tap(hud.transform, "Hearts");
            Tap(UIMainController.Instance.GetWindow("GetMoreLives").transform, "Buy");
            Assert.Equal(new[] { "achv_BuyLive" }, GameController.Instance.GetMailIds());
            var popup = UIMainController.Instance.GetWindow<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal("Second wind", popup.AchievementTitleText.text);
            Host.RunFrames(30);
            Tap(popup.transform, "Background");
            Host.RunFrames(60);
            Assert.False(popup.IsWindowVisible());
            Assert.Equal(1, StorageController.Instance.Progress.Achievements.Single(a => a.id == AchievementId.BuyLive).rewards);
        });
    }

    /// <summary>
    /// A served tournament event fetches the server's tournament state: the player's tournaments
    /// with score and place; a tap on its notification opens the leaderboard, and so does the
    /// garden's board once the tournament quest is done. A level won with a bomb set off scores
    /// it: LevelComplete shows the points, the server holds them, and the leaderboard shows the
    /// score and place that came back.
    /// </summary>
    [Fact]
    public void ServedTournamentKeepsThePlayersPlaceAndOpensTheLeaderboard()
    {
        long now = DateTimeUtils.GetCurrentTime();
        TestGame.Run("{\"events\":[{\"id\":\"Tournament\",\"s\":" + (now - 60) + ",\"e\":" + (now + 86400) + "}],"
            + "\"tournaments\":[{\"id\":\"day-1\",\"board\":\"day\",\"end\":" + (now + 5400) + "}]}", server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            TestGame.RunUntil(() => GameController.Instance.LastTournamentsResponse != null, "no tournament state");
            var day = GameController.Instance.LastTournamentsResponse.active.Single();
            Assert.Equal("day-1", day.id);
            Assert.Equal(1, day.position);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            var notification = hud.eventNotificationController.notifications["Tournament"];
            Assert.Equal("LeftMiddle", notification.transform.parent.name);
            Tap(notification.transform);
            var leaderboard = UIMainController.Instance.GetWindow<UITournamentPopup>("TournamentLeaderboardPopup");
            Assert.True(leaderboard.IsWindowVisible());
            Assert.Equal("Daily tournament", leaderboard.descriptionText.text);
            Assert.Equal("Score: 0", leaderboard.scoreText.text);
            Assert.StartsWith("1h ", leaderboard.timerText.text);
            Tap(leaderboard.transform, "Close");
            Assert.False(leaderboard.IsWindowVisible());

            // The garden's leaderboard opens once the tournament quest is done.
            var board = GameObject.Find("TournamentLeaderboard");
            Tap(board.transform);
            Assert.False(leaderboard.IsWindowVisible());
            Assert.False(GameController.Instance.TournamentsActive);
            Assets.Scripts.Quests.QuestSystem.Instance.GetQuestByName("Tourn_Leaderboard").Complete();
            Assert.True(GameController.Instance.TournamentsActive);

            // Level 1 played for a group of five, whose bomb is then set off: its points count.
            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            var points = SessionAssistant.logic.GetMiniLogic<TournamentMiniLogic>();
            Slot five;
            while ((five = FieldAssistant.main.allSlots.FirstOrDefault(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.Empty
                && s.FindWayForSlot() != null && s.FindWayForSlot().Count >= 5)) == null)
                Match3PlayTests.PlayMove(0, avoid: true);
            Match3PlayTests.PlayMove(five);
            Match3PlayTests.PlayMove(FieldAssistant.main.allSlots.Single(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.Bomb));
            Assert.Equal(10, points.ReceivedScore);

            // Won: LevelComplete shows the level's points, its end sends them, and back in the
            // garden the server's answer holds them with the player's place.
            Match3PlayTests.WinFirstLevelToTheGarden();
            var complete = UIMainController.Instance.GetWindow<UILevelCompleteWindow>("LevelComplete");
            Assert.Equal(points.ReceivedScore.ToString(), complete.mainFrame.GetComponent<Tournaments.UI.UITournamentBlastScoreboard>().ScoreText.text);
            TestGame.RunUntil(() => GameController.Instance.LastTournamentsResponse.active.Single().score == points.ReceivedScore, "the score did not come back");
            Assert.Equal(1, GameController.Instance.LastTournamentsResponse.active.Single().position);
            Tap(board.transform);
            Assert.True(leaderboard.IsWindowVisible());
            Assert.Equal("Score: " + points.ReceivedScore, leaderboard.scoreText.text);
            Assert.Equal("Place: 1", leaderboard.placeText.text);
        });
    }

    /// <summary>
    /// A Facebook friend's gift of a life: the signed-in player's inbox (from the HUD's
    /// notification, which the server's check lights) shows the friend's row beside a mail; a
    /// gift from someone who is no friend is dropped. With the gift alone left the HUD shows the
    /// hearts' own notification, and the row's tap gives a life and accepts the gift.
    /// </summary>
    [Fact]
    public void FriendsGiftBecomesALife()
    {
        Facebook.Unity.FB.SetTestUser("fb-me");
        Facebook.Unity.FB.SetTestFriends(new System.Collections.Generic.Dictionary<string, string> { { "fb-friend", "Ann" } });
        try
        {
            TestGame.Run("{\"gifts\":[{\"from\":\"fb-friend\",\"to\":\"fb-me\"},{\"from\":\"fb-stranger\",\"to\":\"fb-me\"}]}", server =>
            {
                // A player who signed in to Facebook in an earlier session; a new process has no
                // sign-in listeners of an earlier game.
                typeof(FacebookActions).GetField("_onFbLogin", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
                Facebook.Unity.FB.LogInWithReadPermissions();
                TestGame.Boot(server);
                GameController.Instance.TrySubstractHeart(false);
                var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
                var mail = hud.notificationsPanel.mailsNotificationElement;
                TestGame.RunUntil(() => mail.gameObject.activeInHierarchy, "no gift notification");
                Tap(mail.button.transform);
                var inbox = UIMainController.Instance.GetWindow<UILivesInboxPopup>("LivesInboxPopup");
                // The rows: the gift from the friend (the stranger's is dropped), and the mail of
                // the sign-in's achievement.
                TestGame.RunUntil(() => inbox.RequestsContainer.GetAllItems().Count == 2, "no gift row");
                var rows = inbox.RequestsContainer.GetAllItems().Values.ToList();
                Tap(rows.Single(r => r.Origin.Type == RequestInfo.RequestType.Mail).transform, "Button");
                Tap(inbox.transform, "Close");

                // Only the gift is left: at the server's next check the HUD shows the hearts' own
                // notification instead.
                var hearts = hud.notificationsPanel.heartsNotificationElement;
                TestGame.RunUntil(() => hearts.gameObject.activeInHierarchy, "no hearts notification");
                Assert.False(mail.gameObject.activeSelf);
                Tap(hearts.transform);
                TestGame.RunUntil(() => inbox.RequestsContainer.GetAllItems().Count == 1, "no gift row");
                var row = inbox.RequestsContainer.GetAllItems().Values.Single();
                Assert.Equal("Ann sent you a life!", row.OperationTextElement.text);
                Tap(row.transform, "Button");
                Assert.Equal(5, GameController.Instance.GetHearts());
                Assert.False(inbox.IsWindowVisible());
                Assert.False(hearts.gameObject.activeSelf);
            });
        }
        finally
        {
            Facebook.Unity.FB.LogOut();
            Facebook.Unity.FB.SetTestUser(null);
            Facebook.Unity.FB.SetTestFriends(new System.Collections.Generic.Dictionary<string, string>());
        }
    }

    /// <summary>
    /// The served New Year event: until its quest is done its notification tells how to start
    /// (NewYearStartPopup, with its text); once level 1 is won and its star fixes the bridge in
    /// the journal, it opens the event's popup with a snowflake a reward level, whose play starts
    /// the New Year's level line.
    /// </summary>
    [Fact]
    public void NewYearNotificationWaitsForItsQuest()
    {
        long now = DateTimeUtils.GetCurrentTime();
        TestGame.Run("{\"events\":[{\"id\":\"NewYear\",\"s\":" + (now - 60) + ",\"e\":" + (now + 86400) + "}]}", server =>
        {
            Match3PlayTests.Boot(server);
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            Tap(hud.eventNotificationController.notifications["NewYear"].transform);
            var start = UIMainController.Instance.GetWindow("NewYearStartPopup");
            Assert.True(start.IsWindowVisible());
            Assert.NotEmpty(FindChild(FindChild(start.transform, "HowToStart"), "Text").GetComponent<TMPro.TMP_Text>().text);
            Assert.True(FindChild(start.transform, "HowToStart").gameObject.activeInHierarchy);
            Tap(start.transform, "Close");

            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            Match3PlayTests.WinFirstLevelToTheGarden();
            StoryTests.Tap(StoryTests.Rows(StoryTests.OpenJournal())[0].goCompleteButton);
            StoryTests.TapThroughDialogue();
            TestGame.RunUntil(() => !Assets.Scripts.Cutscene.ActionManager.Instance.IsRunning, "the cutscene did not end");
            Tap(hud.eventNotificationController.notifications["NewYear"].transform);
            var popup = UIMainController.Instance.GetWindow("NewYearPopup");
            Assert.True(popup.IsWindowVisible());
            Assert.Equal(new[] { "3", "5" }, popup.GetComponentsInChildren<UISnowflake>().Select(f => FindChild(f.transform, "Level").GetComponent<TMPro.TMP_Text>().text));
            Tap(popup.transform, "Play");
            Match3PlayTests.StartLevel(Match3PlayTests.Window<UIMatch3TaskWindow>("TasksForLevel"));
            Assert.Equal(Match3Engine.Match2Type.Event, Match3Engine.LevelLoadController.Match2Type);
            Assert.Equal("NewYear", Match3Engine.LevelLoadController.LevelKey);
            Assert.Equal(15, Match3Engine.SessionAssistant.MovesCount);
        });
    }

    private static Transform FindChild(Transform root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name);
    }

    /// <summary>
    /// Taps the object (or its child of that name) and lets half a second pass.
    /// </summary>
    private static void Tap(Transform target, string child = null)
    {
        Assert.True(EventSystem.Click((child == null ? target : FindChild(target, child)).gameObject));
        Host.RunFrames(30);
    }
}
