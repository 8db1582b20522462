using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

/// <summary>
/// The first chapter played from the start: the welcome cutscene and the garden tutorial, the
/// journal's quests bought by taps, their cutscenes and what stands after a restart.
/// </summary>
public class StoryTests
{
    /// <summary>
    /// The first chapter bought with what the shipped levels pay. The HUD's journal shows the
    /// day's quest; without a star it is refused with "NotEnoughKeys" (in the journal's place);
    /// paid with level 1's star it plays its dialogue (tapped through), walks Alice to the bridge,
    /// progresses the bridge and opens the next two quests, which a restart keeps; one is paid in
    /// coins, and the quest that both open waits for the other. Level 2's star builds the
    /// signboard (its timer sped up), level 3's the letter, which opens the second day, and level 4's
    /// its tournament quest.
    /// </summary>
    [Fact]
    public void FirstChapterIsBoughtWithWhatTheLevelsPay()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            TapThroughWelcome();
            var journal = OpenJournal();
            Assert.Equal(new[] { "L1Q1FixTheBridge_Tut" }, Rows(journal).Select(x => x.name));
            Assert.Contains(Rows(journal)[0].GetComponentsInChildren<UICurrencyItem>(), x => x.type == SoftCurrencyType.Stars && x.text.text == "1");

            Tap(Rows(journal)[0].goCompleteButton);
            var notEnough = UIMainController.Instance.GetWindow("NotEnoughKeys");
            Assert.True(notEnough.IsWindowVisible());
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L1Q1FixTheBridge_Tut").Status);
            Tap(Find(notEnough, "Close"));

            Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
            Match3PlayTests.WinFirstLevelToTheGarden();
            Tap(Rows(OpenJournal())[0].goCompleteButton);
            Assert.Equal(Language.Get("L1Q1FixTheBridge_Tut.1", "Dialogues"), TapThroughDialogue());
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the cutscene did not end");
            Assert.Equal(0, GameController.Instance.GetCurrency(SoftCurrencyType.Stars));
            Assert.Equal(GameObject.Find("Point_Bridge").transform.position, GameController.Instance.GetCharacterByName("Alice").transform.position);
            Assert.Equal("L1_Bridge_Repairing", GameController.Instance.Locations.GetBuildingByName("L1_Bridge").CurrentSkin);
            var next = new[] { "L1Q2CleanUp_Tut", "L1Q3BuildSignboard" };
            Assert.Equal(next, Rows(OpenJournal()).Select(x => x.name));

            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().questData.quests.Exists(x => x.NameId.StringID == "L1Q1FixTheBridge_Tut" && x.State == Quest.State.Complete), "the quests were not saved");
            TestGame.Restart(server);
            Assert.False(ActionManager.Instance.IsRunning);
            Assert.Equal(Quest.State.Complete, QuestSystem.Instance.GetQuestByName("L1Q1FixTheBridge_Tut").Status);
            journal = OpenJournal();
            Assert.Equal(next, Rows(journal).Select(x => x.name));

            // The clean-up is paid in coins; the letter still waits for the signboard.
            int coins = GameController.Instance.GetCurrency(SoftCurrencyType.Coins);
            Tap(Rows(journal)[0].goMoneyButton);
            TestGame.RunUntil(() => QuestSystem.Instance.GetQuestByName("L1Q2CleanUp_Tut").Status == Quest.State.Complete, "the coin quest did not complete");
            Assert.Equal(coins - 200, GameController.Instance.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(Quest.State.Locked, QuestSystem.Instance.GetQuestByName("L1Q4ReadTheLetter").Status);

            WinLevelAndOpenTheJournal(1);
            Tap(Rows(journal).Single(x => x.name == "L1Q3BuildSignboard").goCompleteButton);
            BuildingsAndOffersTests.PickSkin("L1_Signboard_Wood");
            var speedUp = UIMainController.Instance.GetWindow("SpeedUpPopup");
            TestGame.RunUntil(() => speedUp.IsWindowCompletelyOpen(), "SpeedUpPopup did not open");
            Tap(Find(speedUp, "SpeedUp"));
            Tap(UIMainController.Instance.GetWindow<UIGameWindow>("GameUI").iconsContainer.GetComponentInChildren<UnityEngine.UI.Button>().gameObject);
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the signboard's end did not play");
            Assert.Equal(Quest.State.Available, QuestSystem.Instance.GetQuestByName("L1Q4ReadTheLetter").Status);

            // The letter and the tournament quest take the stars of levels 3 and 4.
            WinLevelAndOpenTheJournal(2);
            Tap(Rows(journal).Single().goCompleteButton);
            TestGame.RunUntil(() => QuestSystem.Instance.GetCurrentChapter().CurrentDayId == 2 && !ActionManager.Instance.IsRunning && !journal.questJournal.IsStartingQuest, "the second day did not come");
            WinLevelAndOpenTheJournal(3);
            Tap(Rows(journal).Single(x => x.name == "Tourn_Leaderboard").goCompleteButton);
            TestGame.RunUntil(() => QuestSystem.Instance.GetQuestByName("Tourn_Leaderboard").Status == Quest.State.Complete, "the tournament quest was not done");
        });
    }

    /// <summary>
    /// A new game's first quest starts by itself: Alice's welcome, then the garden tutorial's
    /// first step, which is saved as watched and ends the cutscene when closed.
    /// </summary>
    [Fact]
    public void NewGameShowsTheGardenTutorialAndSavesItAsWatched()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            Assert.Equal(Language.Get("L1Q0Welcome.1", "Dialogues"), TapThroughDialogue());
            var guide = UIMainController.Instance.GetWindow<UIGameFUEWindow>("GameFUE");
            TestGame.RunUntil(() => guide.IsWindowCompletelyOpen(), "the tutorial did not show");
            Assert.True(Find(guide, "Stage0").activeInHierarchy);
            Assert.Equal(Language.Get("FUE.open_journal", "FUE"), guide.textElement.text);
            Assert.True(ActionManager.Instance.IsFUERunning);
            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().progressData.IntroFueWatched, "the tutorial was not saved as watched");

            Tap(Find(guide, "Continue"));
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the cutscene did not end");
            Assert.False(ActionManager.Instance.IsFUERunning);
            Assert.False(GameController.Instance.IsNeedShowFue("open_journal"));
        });
    }

    /// <summary>
    /// The cutscene nodes that drive the garden: the blackout shows and hides, a bubble shows for
    /// its time, a character walks off and is removed, a user string is stored, and a building is
    /// built at once for a quest without a timer and on the quest's timer otherwise, which a
    /// restart keeps running.
    /// </summary>
    [Fact]
    public void CutsceneNodesDriveTheGardenCharactersAndBuildings()
    {
        TestGame.Run(null, server =>
        {
            TestGame.Boot(server);
            TapThroughWelcome();
            var hud = UIMainController.Instance.GetWindow<UIGameWindow>("GameUI");
            hud.blackoutScreen.gameObject.SetActive(false);

            Play(new Quest(), Node<BlackoutScreenNode>(), Node<ShowBubbleTextNode>(n => { n.characterName = "Alice"; n.textKey = "L1Q0Welcome.1"; n.time = 0.5f; }));
            TestGame.RunUntil(() => hud.blackoutScreen.IsShown && hud.dialogueBubble.gameObject.activeSelf, "the blackout or the bubble did not show");
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the bubble did not hide");
            Assert.False(hud.dialogueBubble.gameObject.activeSelf);

            Play(new Quest(), Node<SetUserStringNode>(n => { n.key = "ranch_name"; n.value = "Sunny"; }),
                Node<BuildingBuildNode>(n => n.buildingName = "L1_Bridge"), Node<HideBlackoutScreenNode>(),
                Node<GoToAndDeleteNode>(n => { n.characterName = "Alice"; n.pointName = "Point_Bridge"; }));
            TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the walk did not end");
            Assert.Null(GameController.Instance.GetCharacterByName("Alice"));
            Assert.False(hud.blackoutScreen.gameObject.activeSelf);
            Assert.Equal("Sunny", GameController.Instance.GetUserInput("ranch_name"));
            Assert.Equal(Building.State.Built, GameController.Instance.Locations.GetBuildingByName("L1_Bridge").CurrentState);

            // The signboard quest, started (Building), plays its cutscene: its skin is chosen, then the
            // build waits for the quest's timer, which goes on after a restart.
            var signboard = QuestSystem.Instance.GetQuestByName("L1Q3BuildSignboard");
            signboard.Status = Quest.State.Building;
            Assert.True(ActionManager.Instance.ReadFromScriptableObject(signboard.ActionsOnStart, signboard));
            ActionManager.Instance.DoStart();
            Tap(Find(UIMainController.Instance.GetWindow("CustomizeBuilding"), "Close"));
            Assert.True(signboard.TimerActive);
            Assert.Equal(Building.State.Building, GameController.Instance.Locations.GetBuildingByName("L1_Signboard").CurrentState);
            TestGame.RunUntil(() => new LocalStorage().GetLocalSaves().questData.quests.Exists(x => x.TimedBuilding == "L1_Signboard"), "the timer was not saved");
            TestGame.Restart(server);
            signboard = QuestSystem.Instance.GetQuestByName("L1Q3BuildSignboard");
            Assert.True(signboard.TimerActive);
            Assert.InRange(signboard.GetRemainingTime(), 50, 60);
            Assert.Equal(Building.State.Building, GameController.Instance.Locations.GetBuildingByName("L1_Signboard").CurrentState);
        });
    }

    private static T Node<T>(System.Action<T> set = null) where T : ActionNode
    {
        T node = ScriptableObject.CreateInstance<T>();
        if (set != null)
            set(node);
        return node;
    }

    private static void Play(Quest quest, params ActionNode[] nodes)
    {
        var stage = ScriptableObject.CreateInstance<ActionStageNode>();
        stage.action = new List<ActionNode>(nodes);
        var cutscene = ScriptableObject.CreateInstance<QuestObject>();
        cutscene.stage.Add(stage);
        Assert.True(ActionManager.Instance.PlayQuestObject(cutscene, quest));
    }

    internal static void Tap(GameObject target)
    {
        Assert.True(EventSystem.Click(target), "nothing took the tap on " + target.name);
        Host.RunFrames(1);
    }

    internal static GameObject Find(Component root, string name)
    {
        return root.GetComponentsInChildren<Transform>(true).First(x => x.name == name).gameObject;
    }

    internal static UIQuestJournalWindow OpenJournal()
    {
        Tap(Find(UIMainController.Instance.GetWindow("GameUI"), "Journal"));
        var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        // Open, and its new rows' spawn done (it takes taps).
        TestGame.RunUntil(() => journal.IsWindowCompletelyOpen() && !journal.IsBlockInput(), "the journal did not open");
        return journal;
    }

    /// <summary>
    /// Plays the next main level from the garden to its win (taps on the colour's groups); past
    /// level 2 the journal opens by itself after it.
    /// </summary>
    private static void WinLevelAndOpenTheJournal(int colour)
    {
        Match3PlayTests.StartLevel(Match3PlayTests.OpenLevelWindow());
        Match3PlayTests.WinLevelToTheGarden(colour);
        var journal = UIMainController.Instance.GetWindow<UIQuestJournalWindow>("Journal");
        TestGame.RunUntil(() => journal.IsWindowCompletelyOpen() && !journal.IsBlockInput(), "the journal did not open after the level");
    }

    internal static List<UIQuestElement> Rows(UIQuestJournalWindow journal)
    {
        return journal.questJournal.questsContainer.elementsRoot.GetComponentsInChildren<UIQuestElement>().ToList();
    }

    /// <summary>
    /// Taps through the welcome cutscene and closes the garden tutorial it ends with.
    /// </summary>
    internal static void TapThroughWelcome()
    {
        TapThroughDialogue();
        var guide = UIMainController.Instance.GetWindow("GameFUE");
        TestGame.RunUntil(() => guide.IsWindowCompletelyOpen(), "the tutorial did not show");
        Tap(Find(guide, "Continue"));
        TestGame.RunUntil(() => !ActionManager.Instance.IsRunning, "the welcome did not end");
    }

    /// <summary>
    /// Taps the cutscene's line until it is accepted and waits for the cutscene window to close;
    /// gives the line's text.
    /// </summary>
    internal static string TapThroughDialogue()
    {
        var dialogue = UIMainController.Instance.GetWindow<UICharacterDialogueWindow>("CharacterDialogue");
        TestGame.RunUntil(() => dialogue.goAcceptButton.activeInHierarchy, "no line to tap");
        string text = dialogue.dialogueTextElement.text;
        while (dialogue.goAcceptButton.activeInHierarchy)
            Tap(dialogue.goAcceptButton);
        TestGame.RunUntil(() => dialogue.IsWindowCompletelyClosed(), "the cutscene window did not close");
        return text;
    }
}
