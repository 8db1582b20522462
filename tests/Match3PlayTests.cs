using System.Linq;
using Assets.Scripts.Core;
using Match3Engine;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// A level played from the garden as a player plays it: the HUD's play button, the level's
/// window, taps on the field (the pointer fed to the engine) and the windows of the level's end.
/// </summary>
public class Match3PlayTests
{
    internal static T Window<T>(string nameId) where T : UIBaseWindow
    {
        return UIMainController.Instance.GetWindow<T>(nameId);
    }

    internal static void Click(UIBaseWindow window, string path)
    {
        Assert.True(EventSystem.Click(window.transform.Find(path).gameObject), path);
    }

    /// <summary>
    /// A new game's start, its welcome tapped through, in the garden.
    /// </summary>
    internal static void Boot(StandInServer.ServerHost server)
    {
        TestGame.Boot(server);
        StoryTests.TapThroughWelcome();
    }

    /// <summary>
    /// From the garden: the play button, then the level window's play (after its taps, if any).
    /// </summary>
    internal static UIMatch3TaskWindow OpenLevelWindow()
    {
        Assert.True(EventSystem.Click(Window<UIGameWindow>("GameUI").playLevelButtonStandardAnimation.gameObject));
        Host.RunFrames(30);
        var tasks = Window<UIMatch3TaskWindow>("TasksForLevel");
        Assert.True(tasks.IsWindowCompletelyOpen());
        return tasks;
    }

    /// <summary>
    /// The level window's play; the level starts (its pre-level boosters placed) and, on the
    /// first level, its tutorial's asked tap is played.
    /// </summary>
    internal static void StartLevel(UIMatch3TaskWindow tasks)
    {
        // The same field and refills every run.
        Random.InitState(1);
        Click(tasks, "mainPivot/Play");
        TestGame.RunUntil(() => SessionAssistant.IsPlaying && FieldCamera.Instance.IsFieldShown, "the level did not start");
        Host.RunFrames(120);
        if (Match3Engine.FUEController.fueInProgress != null)
            PlayMove(0);
        TestGame.RunUntil(() => SessionAssistant.Instance.CanIMatch(), "the level takes no taps");
    }

    /// <summary>
    /// A press of the pointer on the slot, through the field's camera.
    /// </summary>
    internal static void Tap(Slot slot)
    {
        Host.SetMouse(FieldCamera.WorldToScreenPoint(slot.transform.position));
        Host.SetMouseButton(0, true);
        Host.RunFrames(1);
        Host.SetMouseButton(0, false);
    }

    /// <summary>
    /// Taps a group (the largest of the colour when one is, else the largest; or the group with
    /// the fewest of it) and lets the move settle.
    /// </summary>
    internal static void PlayMove(int colour, bool avoid = false)
    {
        var groups = FieldAssistant.main.allSlots.Where(s => s.GetChip() && s.GetChip().powerup == Chip.PowerupType.Empty && s.FindWayForSlot() != null);
        var slot = avoid ? groups.OrderBy(s => s.FindWayForSlot().Count(w => w.GetChip().id == colour)).First()
            : groups.OrderByDescending(s => s.GetChip().id == colour).ThenByDescending(s => s.FindWayForSlot().Count).First();
        PlayMove(slot);
    }

    internal static void PlayMove(Slot slot)
    {
        int moves = SessionAssistant.MovesCount;
        Tap(slot);
        TestGame.RunUntil(() => SessionAssistant.MovesCount < moves && SessionAssistant.Instance.CanIWait(), "the tap played no move");
        Host.RunFrames(5);
    }

    /// <summary>
    /// Plays the started first level to its win, then taps LevelComplete's continue and the
    /// booster popup of level 2 back to the garden, where the won level's achievements are tapped
    /// away.
    /// </summary>
    internal static void WinFirstLevelToTheGarden()
    {
        Assert.NotNull(WinLevelToTheGarden(0));
        var achievement = Window<UIAchievementUnlockedPopup>("AchievementUnlockedPopup");
        TestGame.RunUntil(() => achievement.IsWindowCompletelyOpen(), "no achievement popup");
        while (achievement.IsWindowVisible())
        {
            Host.RunFrames(60);
            Click(achievement, "Background");
            Host.RunFrames(60);
        }
    }

    /// <summary>
    /// Plays the started level to its win, then taps LevelComplete's continue and the unlocked
    /// booster's popup, if one opens, back to the garden; returns that booster.
    /// </summary>
    internal static BoosterType? WinLevelToTheGarden(int colour)
    {
        while (!SessionAssistant.logic.IsCompleteWithoutFly)
            PlayMove(colour);
        var complete = Window<UILevelCompleteWindow>("LevelComplete");
        TestGame.RunUntil(() => complete.IsWindowCompletelyOpen(), "the win opened no LevelComplete");
        Host.RunFrames(120);
        Click(complete, "mainPivot/mainFrame/ContinueButton");
        var unlocked = Window<UIBoosterUnlockedWindow>("BoosterUnlocked");
        TestGame.RunUntil(() => unlocked.IsWindowCompletelyOpen() || SceneLoader.Instance.CurrentSceneName == "Level_scene", "no booster unlocked popup");
        bool opened = unlocked.IsWindowCompletelyOpen();
        if (opened)
            Click(unlocked, "Ok");
        TestGame.RunUntil(() => SceneLoader.Instance.CurrentSceneName == "Level_scene" && !SceneLoader.Instance.IsLoadingQueue, "no way back to the garden");
        return opened ? unlocked.Booster : (BoosterType?) null;
    }

    /// <summary>
    /// The chicken coop's level from the garden: the coop's window, its play, the level's window.
    /// </summary>
    internal static void StartChickenCoopLevel()
    {
        StoryTests.Tap(GameObject.Find("ChickenCoop"));
        Click(Window<UIAnimalAreaWindow>("AnimalArea"), "Play");
        Host.RunFrames(30);
        StartLevel(Window<UIMatch3TaskWindow>("TasksForLevel"));
    }

    [Fact]
    public void WinningALevelPaysAndReturnsToTheGarden()
    {
        TestGame.Run(null, server =>
        {
            Boot(server);
            var tasks = OpenLevelWindow();
            Assert.Equal("Level 1", tasks.LevelNum.text);
            Assert.Equal(1, tasks.LevelTasksContainer.childCount);
            StartLevel(tasks);
            Assert.Equal(19, SessionAssistant.MovesCount);
            Assert.True(StorageController.Instance.Progress.Match3LevelStarted);
            Assert.False(HUDController.Instance.transform.Find("LevelCompleter").gameObject.activeSelf);

            var complete = Window<UILevelCompleteWindow>("LevelComplete");
            while (!SessionAssistant.logic.IsCompleteWithoutFly)
                PlayMove(0);
            TestGame.RunUntil(() => complete.IsWindowCompletelyOpen(), "the win opened no LevelComplete");
            Host.RunFrames(120);
            Click(complete, "mainPivot/mainFrame/ContinueButton");
            // Level 2 unlocks the first pre-level booster: its popup, then the garden.
            var unlocked = Window<UIBoosterUnlockedWindow>("BoosterUnlocked");
            TestGame.RunUntil(() => unlocked.IsWindowCompletelyOpen(), "no booster unlocked popup");
            Assert.Equal(BoosterType.Bomb_line, unlocked.Booster);
            Click(unlocked, "Ok");
            TestGame.RunUntil(() => SceneLoader.Instance.CurrentSceneName == "Level_scene" && !SceneLoader.Instance.IsLoadingQueue, "no way back to the garden");
            Host.RunFrames(120);

            var progress = StorageController.Instance.Progress;
            Assert.Equal(2, progress.Match3Level);
            Assert.InRange(progress.GetCurrency(SoftCurrencyType.Coins), 1050, 2000);
            Assert.Equal(1, progress.GetCurrency(SoftCurrencyType.Stars));
            Assert.Equal(1, progress.GetBooster(BoosterType.Bomb_line));
            Assert.False(progress.Match3LevelStarted);
            Assert.Equal(5, progress.Hearts);
            var hud = Window<UIGameWindow>("GameUI");
            Assert.Equal("2", hud.levelMatch3TextElement.text);
            // The puzzle's scene went with everything it held; the garden stays.
            Assert.Null(Object.FindObjectOfType<HUDController>());
            Assert.Null(Object.FindObjectOfType<SlotForChip>());
            Assert.NotNull(Object.FindObjectOfType<LevelSceneObjects>());
        });
    }

    /// <summary>
    /// With cheats on (the general settings), the HUD's level-complete cheat wins the level on a tap.
    /// </summary>
    [Fact]
    public void TheCheatButtonWinsTheLevel()
    {
        TestGame.Run(null, server =>
        {
            JsonUtility.FromJsonOverwrite("{\"_isEnableCheats\":true}", ResourceManager.GetGeneralSettings());
            try
            {
                Boot(server);
                StartLevel(OpenLevelWindow());
                Assert.True(EventSystem.Click(HUDController.Instance.transform.Find("LevelCompleter").gameObject));
                TestGame.RunUntil(() => Window<UILevelCompleteWindow>("LevelComplete").IsWindowCompletelyOpen(), "the cheat opened no LevelComplete");
                Assert.Equal(2, StorageController.Instance.Progress.Match3Level);
            }
            finally
            {
                JsonUtility.FromJsonOverwrite("{\"_isEnableCheats\":false}", ResourceManager.GetGeneralSettings());
            }
        });
    }

    [Fact]
    public void OutOfMovesBuysMovesThenGivingUpCostsALife()
    {
        TestGame.Run(null, server =>
        {
            Boot(server);
            StartLevel(OpenLevelWindow());
            var outOfMoves = Window<UIOutOfMovesWindow>("OutOfMoves");
            SessionAssistant.MovesCount = 1;
            PlayMove(0, avoid: true);
            TestGame.RunUntil(() => outOfMoves.IsWindowCompletelyOpen(), "no OutOfMoves");
            Assert.Equal("900", outOfMoves.CoinsCount.text);

            // Five moves for 900 coins: the field comes back and takes taps again.
            Click(outOfMoves, "Play");
            TestGame.RunUntil(() => SessionAssistant.IsPlaying && FieldCamera.Instance.IsFieldShown && !ControlAssistant.IsInputLocked, "play did not go on");
            Assert.Equal(5, SessionAssistant.MovesCount);
            Assert.Equal(100, StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins));
            PlayMove(0, avoid: true);
            Assert.Equal(4, SessionAssistant.MovesCount);

            // Out again: giving up takes a life and offers a retry, which starts the level afresh.
            SessionAssistant.MovesCount = 1;
            PlayMove(0, avoid: true);
            TestGame.RunUntil(() => outOfMoves.IsWindowCompletelyOpen(), "no OutOfMoves the second time");
            Click(outOfMoves, "Close");
            var again = Window<UITryLevelAgainWindow>("TryLevelAgain");
            TestGame.RunUntil(() => again.IsWindowCompletelyOpen(), "no TryLevelAgain");
            Assert.Equal(4, StorageController.Instance.Progress.Hearts);
            Assert.Equal("Level 1", again.LevelNum.text);
            Click(again, "Retry");
            Host.RunFrames(60);
            Assert.True(SessionAssistant.Instance.CanIMatch());
            Assert.Equal(20, SessionAssistant.MovesCount);
            Assert.Single(SessionAssistant.logic.TaskList);
            Assert.Equal(1, HUDController.Instance.ProgressPanel.CollectSlotsContainer.childCount);

            // Given up again, the retry window closes to the garden.
            SessionAssistant.MovesCount = 1;
            PlayMove(0, avoid: true);
            TestGame.RunUntil(() => outOfMoves.IsWindowCompletelyOpen(), "no OutOfMoves after the retry");
            Click(outOfMoves, "Close");
            TestGame.RunUntil(() => again.IsWindowCompletelyOpen(), "no TryLevelAgain after the retry");
            Click(again, "Close");
            TestGame.RunUntil(() => SceneLoader.Instance.CurrentSceneName == "Level_scene" && !SceneLoader.Instance.IsLoadingQueue, "no way back to the garden");
            Assert.Equal(3, StorageController.Instance.Progress.Hearts);
            Assert.Equal(1, StorageController.Instance.Progress.Match3Level);
            Assert.False(StorageController.Instance.Progress.Match3LevelStarted);
        });
    }

    /// <summary>
    /// The HUD's quit pauses the level in its popup: going on resumes play; quitting costs a life
    /// and returns to the garden, but none while the daily bonus's unlimited lives last.
    /// </summary>
    [Fact]
    public void QuittingALevelCostsALife()
    {
        TestGame.Run(null, server =>
        {
            Boot(server);
            StorageController.Instance.Progress.Match3Level = 2;
            StartLevel(OpenLevelWindow());
            var quit = Window<UIQuitMatch3Window>("QuitMatch3PopUp");
            Assert.True(EventSystem.Click(HUDController.Instance.QuitButton.gameObject));
            TestGame.RunUntil(() => quit.IsWindowCompletelyOpen(), "no quit popup");
            Assert.False(SessionAssistant.IsPlaying);
            Assert.Equal(1, quit.taskItemsContainer.childCount);
            Click(quit, "Continue");
            // Quit again while the field is still coming back: it goes out of sight all the same.
            TestGame.RunUntil(() => quit.IsWindowCompletelyClosed(), "the quit popup stayed");
            Assert.False(FieldCamera.Instance.IsFieldShown);
            Assert.True(EventSystem.Click(HUDController.Instance.QuitButton.gameObject));
            TestGame.RunUntil(() => quit.IsWindowCompletelyOpen(), "no quit popup while the field came back");
            Host.RunFrames(180);
            Assert.False(FieldCamera.Instance.IsFieldShown);
            Click(quit, "Continue");
            TestGame.RunUntil(() => SessionAssistant.Instance.CanIMatch() && FieldCamera.Instance.IsFieldShown, "play did not go on");

            System.Action giveUp = () =>
            {
                Assert.True(EventSystem.Click(HUDController.Instance.QuitButton.gameObject));
                TestGame.RunUntil(() => quit.IsWindowCompletelyOpen(), "no quit popup to give up");
                Click(quit, "Quit");
                TestGame.RunUntil(() => SceneLoader.Instance.CurrentSceneName == "Level_scene" && !SceneLoader.Instance.IsLoadingQueue, "no way back to the garden");
            };
            giveUp();
            Assert.Equal(4, StorageController.Instance.Progress.Hearts);
            Assert.False(StorageController.Instance.Progress.Match3LevelStarted);

            // A day on, level 2 won: back in the garden the daily bonus's first day gives an hour
            // of unlimited lives, which the HUD shows; while they last a level given up costs no heart.
            StorageController.Instance.Progress.LastDailyBonusShowTime = DateTimeUtils.GetCurrentTime() - 25 * 3600;
            StartLevel(OpenLevelWindow());
            WinLevelToTheGarden(1);
            var bonus = Window<UIDailyBonusWindow>("DailyBonus");
            TestGame.RunUntil(() => bonus.IsWindowCompletelyOpen(), "no daily bonus");
            Click(bonus, "Collect");
            var hud = Window<UIGameWindow>("GameUI");
            TestGame.RunUntil(() => hud.heartsInfinitySign.activeInHierarchy, "the HUD shows no unlimited lives");
            StartChickenCoopLevel();
            giveUp();
            Assert.Equal(4, StorageController.Instance.Progress.Hearts);
            Assert.True(GameController.Instance.IsUnlimitedLivesActive);
        });
    }

    /// <summary>
    /// At level 2 (pre-level boosters unlocked): a cross bomb bought in the level's window is
    /// placed on the field and spent by the first move; the won level unlocks the mole (level 3),
    /// which the HUD's mole then clears a colour with in level 3.
    /// </summary>
    [Fact]
    public void BoostersBoughtBeforeAndUsedInTheLevel()
    {
        TestGame.Run(null, server =>
        {
            Boot(server);
            StorageController.Instance.Progress.Match3Level = 2;
            var tasks = OpenLevelWindow();
            Click(tasks, "mainPivot/BoosterB");
            var buy = Window<UIBuyBoosterWindow>("BuyBooster");
            Assert.True(buy.IsWindowCompletelyOpen());
            Assert.Equal("450", buy.CoinsCount.text);
            Click(buy, "Buy");
            Assert.Equal(550, StorageController.Instance.Progress.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(3, StorageController.Instance.Progress.GetBooster(BoosterType.Bomb_Cross));
            Assert.True(GameController.Instance.IsBoosterSelected(BoosterType.Bomb_Cross));
            // The save's booster slots go to the analytics in the order of the level report.
            var sent = new System.Collections.Generic.Dictionary<string, object>();
            RanchoBlastAnalytics.RanchoBlastAnalyticsController.AddBoosterParams(sent);
            Assert.Equal(new object[] { 0, 3, 0, 0, 0, 0, 0, 0 }, sent.Values);

            StartLevel(tasks);
            var cross = Assert.Single(FieldAssistant.main.allBombs);
            Assert.IsType<BombCross>(cross);
            PlayMove(1);
            Assert.Equal(2, StorageController.Instance.Progress.GetBooster(BoosterType.Bomb_Cross));

            Assert.Equal(BoosterType.Mole, WinLevelToTheGarden(1));
            Assert.Equal(1, StorageController.Instance.Progress.GetBooster(BoosterType.Mole));

            // A cross bomb chosen in the level's window, closed without playing, stays unchosen.
            tasks = OpenLevelWindow();
            Click(tasks, "mainPivot/BoosterB");
            Assert.True(GameController.Instance.IsBoosterSelected(BoosterType.Bomb_Cross));
            Click(tasks, "mainPivot/Close");
            Host.RunFrames(30);
            Assert.False(GameController.Instance.IsBoosterSelected(BoosterType.Bomb_Cross));

            StartLevel(OpenLevelWindow());
            var mole = HUDController.Instance.PanelBoosters.Single(b => b.boosterType == BoosterType.Mole);
            Assert.True(EventSystem.Click(mole.gameObject));
            Assert.True(SessionAssistant.logic.IsBoosterSelected(BoosterType.Mole));
            int moves = SessionAssistant.MovesCount;
            var slot = FieldAssistant.main.allSlots.First(s => s.GetChip() && s.GetChip().id == 2);
            Tap(slot);
            TestGame.RunUntil(() => !SessionAssistant.logic.IsBoosterSelected(BoosterType.Mole) && SessionAssistant.Instance.CanIMatch(), "the mole did not finish");
            Assert.Equal(0, StorageController.Instance.Progress.GetBooster(BoosterType.Mole));
            Assert.Equal(moves, SessionAssistant.MovesCount);
        });
    }

    /// <summary>
    /// A new game's first level shows its tutorial step: its text, and only the asked tap plays;
    /// the step is then saved as done.
    /// </summary>
    [Fact]
    public void FirstLevelTutorialAsksForATapAndIsSaved()
    {
        TestGame.Run(null, server =>
        {
            Boot(server);
            Click(OpenLevelWindow(), "mainPivot/Play");
            var popup = Window<UIMatch3FUEWindow>("Match3FUE");
            TestGame.RunUntil(() => popup.IsWindowCompletelyOpen() && SessionAssistant.IsPlaying, "no tutorial step");
            Host.RunFrames(90);
            Assert.Equal("Tap a group of matching fruit to collect it!", popup.textElement.text);

            Tap(FieldAssistant.main.GetSlot(2, 1));
            Host.RunFrames(60);
            Assert.Equal(20, SessionAssistant.MovesCount);
            Tap(FieldAssistant.main.GetSlot(0, 0));
            TestGame.RunUntil(() => Match3Engine.FUEController.fueInProgress == null, "the tutorial did not end");
            Assert.Equal(19, SessionAssistant.MovesCount);
            Assert.True(StorageController.Instance.SavesData.fueData.IsFueCompleted("fue_level1"));
            Host.RunFrames(60);
            Assert.Equal(UIBaseWindow.WindowState.Closed, popup.CurrentWindowState);
        });
    }
}
