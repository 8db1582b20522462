using Assets.Scripts.Core;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The garden around the story, from the start: its camera, its animal areas and the journal's
/// sections kept over a restart.
/// </summary>
public class GardenWorldTests
{
    /// <summary>
    /// A new game keeps the scene's visible rect (its save holds no view yet): a drag pans the
    /// camera up to the rect's limit, a zoom out (the wheel turned down) pulls it back inside, and
    /// the arrow keys pan it.
    /// </summary>
    [Fact]
    public void DragZoomAndArrowsMoveTheCameraWithinItsLimits()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            var camera = CameraController.Instance;
            Assert.Equal(new Rect(-20, -20, 40, 40), camera.cameraVisibleRect);

            Host.SetMouse(new Vector2(100, 900));
            Host.SetMouseButton(0, true);
            Host.RunFrames(1);
            Host.SetMouse(new Vector2(1000, 900));
            Host.RunFrames(60);
            Host.SetMouseButton(0, false);
            Host.RunFrames(120);
            // Half the view (10 by 1080/1920) from the rect's left edge.
            Assert.Equal(-20 + 10 * 0.5625f, camera.transform.position.x, 2);
            Assert.Equal(0, camera.transform.position.y, 2);

            Host.SetAxis("Mouse ScrollWheel", -0.5f);
            Host.RunFrames(60);
            Host.SetAxis("Mouse ScrollWheel", 0);
            Host.RunFrames(120);
            Assert.Equal(camera.maxOrthographicSize, camera.MainCamera.orthographicSize, 1);
            Assert.Equal(-20 + camera.MainCamera.orthographicSize * 0.5625f, camera.transform.position.x, 1);

            Host.SetKey(KeyCode.UpArrow, true);
            Host.RunFrames(30);
            Host.SetKey(KeyCode.UpArrow, false);
            Host.RunFrames(120);
            Assert.InRange(camera.transform.position.y, 4f, 20 - camera.MainCamera.orthographicSize);
        });
    }

    /// <summary>
    /// Tapping the garden's chicken coop opens its window with its quests and its progress; its
    /// play opens the area's first level, whose win advances the area and not the main level; the
    /// window opened again lists its quest once, which the star of level 1 buys.
    /// </summary>
    [Fact]
    public void AnimalAreaOpensItsWindowAndPlaysItsLevel()
    {
        TestGame.Run(null, server =>
        {
            Match3PlayTests.Boot(server);
            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            Match3PlayTests.WinFirstLevelToTheGarden();
            StoryTests.Tap(GameObject.Find("ChickenCoop"));
            var window = UIMainController.Instance.GetWindow<UIAnimalAreaWindow>("AnimalArea");
            Assert.True(window.IsWindowVisible());
            Assert.Equal(Language.Get("Day.chicken_coop", "Quests"), window.DayNumberText.text);
            Assert.Equal(new[] { "AA_ChickenFeed" }, Rows(window));
            Assert.Equal(2, window.dailyQuestProgress.GetComponent<Slider>().maxValue);
            var area = GameController.Instance.AnimalAreaController.GetData("chicken_coop");
            Assert.Same(area, GameObject.Find("ChickenCoop").GetComponent<AnimalArea>().data);

            Match3PlayTests.Click(window, "Play");
            Host.RunFrames(30);
            var tasks = Match3PlayTests.Window<UIMatch3TaskWindow>("TasksForLevel");
            Assert.True(tasks.IsWindowCompletelyOpen());
            Assert.Equal("Level 1", tasks.LevelNum.text);
            Match3PlayTests.StartLevel(tasks);
            Assert.Equal(Match3Engine.Match2Type.Area, Match3Engine.LevelLoadController.Match2Type);
            Assert.Equal(15, Match3Engine.SessionAssistant.MovesCount);
            Match3PlayTests.WinLevelToTheGarden(2);
            Assert.Equal(1, area.currentLevel);
            Assert.Equal(2, StorageController.Instance.Progress.Match3Level);

            StoryTests.Tap(GameObject.Find("ChickenCoop"));
            Assert.Equal(new[] { "AA_ChickenFeed" }, Rows(window));
            StoryTests.Tap(window.questsContainer.elementsRoot.GetComponentInChildren<UIQuestElement>().goCompleteButton);
            TestGame.RunUntil(() => QuestSystem.Instance.GetQuestByName("AA_ChickenFeed").Status == Quest.State.Complete, "the area's quest was not bought");
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
        });
    }

    private static string[] Rows(UIAnimalAreaWindow window)
    {
        return System.Array.ConvertAll(window.questsContainer.elementsRoot.GetComponentsInChildren<UIQuestElement>(), x => x.name);
    }

    /// <summary>
    /// An animal area unlocked in the journal stays unlocked after a restart: its page can be
    /// chosen and shows the area's quests.
    /// </summary>
    [Fact]
    public void JournalUnlocksStandAfterARestart()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            StoryTests.TapThroughWelcome();
            GameController.Instance.Journal.UnlockAnimalArea("chicken_coop");
            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().journalData.animalAreas.Contains("chicken_coop"), "the journal was not saved");

            TestGame.Restart(server);
            var journal = StoryTests.OpenJournal();
            StoryTests.Tap(StoryTests.Find(journal, "AnimalAreaTab"));
            var area = journal.animalAreaContainer.elementsRoot.GetComponentInChildren<UIAnimalAreaObject>();
            Assert.True(area.button.interactable);
            StoryTests.Tap(area.gameObject);
            var quests = journal.animalAreaContainer.animalJournal.questsContainer.elementsRoot.GetComponentsInChildren<UIQuestElement>();
            Assert.Equal(new[] { "AA_ChickenFeed" }, System.Array.ConvertAll(quests, x => x.name));
        });
    }
}
