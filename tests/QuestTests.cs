using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using Assets.Scripts.Core;
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;
using UnityEngine;
using Xunit;

public class QuestTests
{
    /// <summary>
    /// Points Resources at a temporary folder holding the project's Resources (linked) plus the
    /// given files, so a test can ship its own quests or cutscene. Restored by <see cref="Done"/>.
    /// </summary>
    private static void WithData(params string[] pathsAndTexts)
    {
        Host.Reset();
        Host.AssetsPath = null;
        string source = Path.Combine(Host.AssetsPath, "Resources");
        string root = Path.Combine(Path.GetTempPath(), "quest-tests-" + Guid.NewGuid().ToString("N"));
        string resources = Path.Combine(root, "Resources");
        Directory.CreateDirectory(resources);
        var own = new HashSet<string>();
        for (int i = 0; i < pathsAndTexts.Length; i += 2)
        {
            own.Add(pathsAndTexts[i].Split('/')[0]);
            string file = Path.Combine(resources, pathsAndTexts[i]);
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, pathsAndTexts[i + 1]);
        }
        foreach (string entry in Directory.GetFileSystemEntries(source))
            if (!own.Contains(Path.GetFileName(entry)))
                File.CreateSymbolicLink(Path.Combine(resources, Path.GetFileName(entry)), entry);
        Host.AssetsPath = root;
        ResourceManager.ClearCache();
    }

    private static void Done()
    {
        ActionManager.OnQueueFinished = null;
        Host.Reset();
        Host.AssetsPath = null;
        Host.PersistentPath = null;
        ResourceManager.ClearCache();
        // The storage holder outlives Host.Reset; the next test gets a new one.
        typeof(GlobalStorageController).GetField("_instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    private static string Pause(float seconds)
    {
        return "<action type=\"pause\"><duration>" + seconds.ToString(System.Globalization.CultureInfo.InvariantCulture) + "</duration></action>";
    }

    private static PauseNode PauseNode(float seconds, bool detached)
    {
        PauseNode node = ScriptableObject.CreateInstance<PauseNode>();
        node.duration = seconds;
        node.DoNotWaitForFinish = detached;
        return node;
    }

    /// <summary>
    /// A cutscene read from its XML file (action types found through ActionNode's XmlInclude list)
    /// runs its stages one after another, each action waiting for the one before; an unknown
    /// action type is skipped; the manager stops and reports the end once the queue is empty.
    /// </summary>
    [Fact]
    public void CutsceneFromXmlRunsStagesInOrder()
    {
        WithData("Actions/intro.xml", "<cutscene name=\"intro\"><stage name=\"one\">" + Pause(0.5f)
            + "<action type=\"nosuchaction\"><x>1</x></action>" + Pause(0.5f) + "</stage><stage name=\"two\">" + Pause(0.2f) + "</stage></cutscene>");
        int finished = 0;
        ActionManager.OnQueueFinished += () => finished++;
        try
        {
#pragma warning disable 618
            Assert.True(ActionManager.Instance.ReadXMLList("intro", new Quest()));
#pragma warning restore 618
            List<ActionStage> queue = ActionManager.Instance.StageQueue;
            Assert.Equal(2, queue.Count);
            ActionStage first = queue[0], second = queue[1];
            Assert.Equal(2, first.ActionQueue.Count);
            Assert.IsType<ActionPause>(first.ActionQueue[1]);
            Assert.True(ActionManager.Instance.DoStart());
            Assert.Equal(ActionNode.State.Running, first.ActionQueue[0].CurrentState);
            Assert.Equal(ActionNode.State.Waiting, first.ActionQueue[1].CurrentState);

            Host.RunFrames(40);
            Assert.True(first.ActionQueue[0].IsFinished);
            Assert.Equal(ActionNode.State.Running, first.ActionQueue[1].CurrentState);
            Assert.False(second.IsRunning);
            Host.RunFrames(30);
            Assert.True(first.IsFinished);
            Assert.Same(second, queue[0]);
            Assert.True(second.IsRunning);
            Host.RunFrames(30);
            Assert.False(ActionManager.Instance.IsRunning);
            Assert.Empty(queue);
            Assert.Equal(1, finished);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// A cutscene asset played as CutscenesPart plays it: an action marked DoNotWaitForFinish lets
    /// the next start at once, and the stage ends only when both are done; NextStage skips a stage
    /// by force-finishing its actions and starts the next one.
    /// </summary>
    [Fact]
    public void CutsceneAssetWaitsOnlyForActionsItMust()
    {
        Host.Reset();
        try
        {
            QuestObject cutscene = ScriptableObject.CreateInstance<QuestObject>();
            ActionStageNode one = ScriptableObject.CreateInstance<ActionStageNode>();
            one.action.Add(PauseNode(1f, true));
            one.action.Add(PauseNode(0.2f, false));
            ActionStageNode two = ScriptableObject.CreateInstance<ActionStageNode>();
            two.action.Add(PauseNode(5f, false));
            ActionStageNode three = ScriptableObject.CreateInstance<ActionStageNode>();
            three.action.Add(PauseNode(5f, false));
            cutscene.stage.AddRange(new[] { one, two, three });
            var quest = new Quest { Id = "q" };

            Assert.True(ActionManager.Instance.PlayQuestObject(cutscene, quest, true));
            List<ActionStage> queue = ActionManager.Instance.StageQueue;
            ActionStage first = queue[0], second = queue[1], third = queue[2];
            Assert.Same(quest, first.ActionQueue[0].ParentQuest);
            Assert.Equal(ActionNode.State.RunningDetached, first.ActionQueue[0].CurrentState);
            Assert.Equal(ActionNode.State.Running, first.ActionQueue[1].CurrentState);
            Host.RunFrames(30);
            Assert.True(first.ActionQueue[1].IsFinished);
            Assert.False(first.IsFinished);
            Host.RunFrames(40);
            Assert.True(first.IsFinished);
            Assert.True(second.IsRunning);

            ActionManager.Instance.NextStage();
            Assert.True(second.IsFinished);
            Assert.True(second.ActionQueue[0].IsFinished);
            Assert.Same(third, queue[0]);
            Assert.True(third.IsRunning);
            ActionManager.Instance.PassAllStagesImmediately();
            Assert.True(third.ActionQueue[0].IsFinished);
            Host.RunFrames(1);
            Assert.False(ActionManager.Instance.IsRunning);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// Idle stages carry a weight that holds only while their conditions do (a quest's completion
    /// here), as BuildingInteractModifier picks them; a duplicated stage runs apart from its source.
    /// </summary>
    [Fact]
    public void IdleStageWeightFollowsItsConditions()
    {
        Host.Reset();
        try
        {
            var quest = new Quest { Id = "fence", QuestsOnStart = new List<string>(), QuestsOnFinish = new List<string>() };
            QuestSystem.Instance.AllQuests = new Dictionary<string, Quest> { { quest.Id, quest } };
            IdleObject idle = ScriptableObject.CreateInstance<IdleObject>();
            ActionIdleNode node = ScriptableObject.CreateInstance<ActionIdleNode>();
            node.weight = 3;
            CompleteQuestConditionNode condition = ScriptableObject.CreateInstance<CompleteQuestConditionNode>();
            condition.QuestName = "fence";
            condition.isComplete = true;
            node.condition.Add(condition);
            node.action.Add(PauseNode(0.1f, false));
            idle.stage.Add(node);
            var stages = new List<ActionStage>();
            idle.GetActionStages(ref stages);
            ActionStage stage = stages[0];
            stage.BaseWeight = stage.Weight;

            Assert.False(stage.UpdateConditions());
            Assert.Equal(0, stage.Weight);
            quest.Status = Quest.State.Complete;
            Assert.True(stage.UpdateConditions());
            Assert.Equal(3, stage.Weight);

            ActionStage copy = stage.DuplicateWithConditions();
            copy.Start();
            Assert.NotSame(stage.ActionQueue[0], copy.ActionQueue[0]);
            Assert.Same(copy, copy.ActionQueue[0].ParentStage);
            Assert.Equal(ActionNode.State.Running, copy.ActionQueue[0].CurrentState);
            Assert.Equal(ActionNode.State.Waiting, stage.ActionQueue[0].CurrentState);
            Assert.True(copy.UpdateConditions());
        }
        finally
        {
            Done();
        }
    }

    private const string QuestsXml = "<quests><mainstory>"
        + "<chapter id=\"farm\" locationindex=\"0\">"
        + "<day><quest id=\"fence\" questsOnStart=\"\" questsOnFinish=\"barn,well\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"1\" reward=\"\" />"
        + "<quest id=\"barn\" questsOnStart=\"\" questsOnFinish=\"NEXTDAY\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"2\" />"
        + "<quest id=\"well\" questsOnStart=\"\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"1\" /></day>"
        + "<day><quest id=\"pond\" questsOnStart=\"\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" autostart=\"true\" />"
        + "<quest id=\"mill\" questsOnStart=\"\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"3\" /></day>"
        + "</chapter></mainstory></quests>";

    /// <summary>
    /// The quests read from the quests XML as GameController reads them: only quests nobody
    /// unlocks are open; starting one that takes no time completes it and opens those it names;
    /// NEXTDAY moves to the next day, whose autostart quest runs on its own. The journal badge
    /// counts the quests open on the current day.
    /// </summary>
    [Fact]
    public void QuestsUnlockCompleteAndMoveTheDayOn()
    {
        WithData("quests.xml", QuestsXml);
        try
        {
            QuestSystem system = QuestSystem.Instance;
            system.Initialize();
            Chapter farm = system.GetCurrentChapter();
            Assert.Equal("farm", farm.Id);
            Assert.Equal(1, farm.CurrentDayId);
            Quest fence = system.GetQuestByName("fence"), barn = system.GetQuestByName("barn");
            Assert.Equal(Quest.State.Available, fence.Status);
            Assert.Equal(Quest.State.Locked, barn.Status);
            Assert.Equal(2, barn.PriceCurrency[(int)SoftCurrencyType.Stars]);
            Assert.Equal(Quest.State.Available, system.GetQuestByName("mill").Status);
            var badge = new GameObject("badge").AddComponent<UIQuestCountNotification>();
            badge.countText = new GameObject("count").AddComponent<TMPro.TextMeshProUGUI>();
            badge.badge = new GameObject("dot");
            badge.UpdateCount();
            Assert.Equal("1", badge.countText.text);

            fence.Start();
            badge.UpdateCount();
            Assert.Equal("2", badge.countText.text);
            Assert.True(badge.badge.activeSelf);
            Assert.Equal(Quest.State.Complete, fence.Status);
            Assert.Equal(Quest.State.Available, barn.Status);
            Assert.Equal(Quest.State.Available, system.GetQuestByName("well").Status);
            Assert.Equal(new[] { fence }, farm.GetCurrentDay().GetCompletedQuests());

            barn.Start();
            Assert.Equal(2, farm.CurrentDayId);
            Assert.Equal(Quest.State.Complete, system.GetQuestByName("pond").Status);
            Assert.Equal(Quest.State.Available, system.GetQuestByName("mill").Status);
            badge.UpdateCount();
            Assert.Equal("1", badge.countText.text);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// A quest's cutscenes come from their assets: completing it plays its onfinish cutscene, and
    /// the quest it unlocks queues its onavailable one behind it; both run and the manager stops.
    /// </summary>
    [Fact]
    public void CompletedQuestPlaysItsCutscenes()
    {
        WithData("quests.xml", QuestsXml.Replace("onfinish=\"\" duration=\"0\" priceStars=\"1\" reward", "onfinish=\"fence_done\" duration=\"0\" priceStars=\"1\" reward")
                .Replace("id=\"barn\" questsOnStart=\"\" questsOnFinish=\"NEXTDAY\" onavailable=\"\"", "id=\"barn\" questsOnStart=\"\" questsOnFinish=\"NEXTDAY\" onavailable=\"barn_open\""),
            "ActionsScriptableObjects/fence_done.json", "{\"$type\": \"QuestObject\", \"stage\": [{\"$asset\": \"ActionsScriptableObjects/wait\"}]}",
            "ActionsScriptableObjects/barn_open.json", "{\"$type\": \"QuestObject\", \"stage\": [{\"$asset\": \"ActionsScriptableObjects/wait\"}]}",
            "ActionsScriptableObjects/wait.json", "{\"$type\": \"ActionStageNode\", \"action\": [{\"$asset\": \"ActionsScriptableObjects/pause\"}]}",
            "ActionsScriptableObjects/pause.json", "{\"$type\": \"PauseNode\", \"duration\": 0.5}");
        try
        {
            QuestSystem.Instance.Initialize();
            Quest fence = QuestSystem.Instance.GetQuestByName("fence");
            fence.Start();
            ActionManager manager = ActionManager.Instance;
            Assert.True(manager.IsRunning);
            Assert.Equal(2, manager.StageQueue.Count);
            Assert.IsType<ActionPause>(manager.StageQueue[0].ActionQueue[0]);
            Host.RunFrames(40);
            Assert.Single(manager.StageQueue);
            Assert.True(manager.StageQueue[0].IsRunning);
            Host.RunFrames(40);
            Assert.False(manager.IsRunning);
            Assert.Empty(manager.StageQueue);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// Quest rules: a quest that two quests name opens only when both have finished; a finished
    /// quest is not finished again (its unlocks are not counted twice); prices read from the XML
    /// (stars, stars as coins with priceCoins, extra stars and other currencies of a levelcurrency).
    /// </summary>
    [Fact]
    public void QuestOpensAfterAllItsUnlockersAndReadsItsPrices()
    {
        WithData("quests.xml", "<quests><mainstory><chapter id=\"farm\"><day>"
            + "<quest id=\"a\" questsOnStart=\"\" questsOnFinish=\"c\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" />"
            + "<quest id=\"b\" questsOnStart=\"c\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" />"
            + "<quest id=\"c\" questsOnStart=\"\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"60\" priceStars=\"2\" priceCoins=\"true\" />"
            + "<quest id=\"d\" questsOnStart=\"\" questsOnFinish=\"\" onavailable=\"\" onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"5\">"
            + "<levelcurrency><currency type=\"Stars\" value=\"2\" /><currency type=\"Coins\" value=\"300\" /></levelcurrency></quest>"
            + "</day></chapter></mainstory></quests>");
        try
        {
            QuestSystem system = QuestSystem.Instance;
            system.Initialize();
            Quest a = system.GetQuestByName("a"), b = system.GetQuestByName("b"), c = system.GetQuestByName("c");
            Assert.Equal(2, c.RequiredQuests);
            a.Start();
            a.Complete();
            Assert.Equal(Quest.State.Locked, c.Status);
            b.Start();
            Assert.Equal(Quest.State.Available, c.Status);

            Assert.Equal(2, c.PriceCurrency[(int)SoftCurrencyType.Stars]);
            Assert.Equal(2 * ResourceManager.GetGameSettings().StarsToCoinsPrice, c.PriceCurrency[(int)SoftCurrencyType.Coins]);
            Quest d = system.GetQuestByName("d");
            Assert.Equal(7, d.PriceCurrency[(int)SoftCurrencyType.Stars]);
            Assert.Equal(300, d.PriceCurrency[(int)SoftCurrencyType.Coins]);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// Skipping a dialogue force-finishes the head stage's actions up to the first text-hiding
    /// action, which is left to run with the ones after it.
    /// </summary>
    [Fact]
    public void SkipDialogStopsAtHideText()
    {
        Host.Reset();
        try
        {
            QuestObject cutscene = ScriptableObject.CreateInstance<QuestObject>();
            ActionStageNode stage = ScriptableObject.CreateInstance<ActionStageNode>();
            stage.action.Add(PauseNode(5f, false));
            stage.action.Add(PauseNode(5f, false));
            stage.action.Add(ScriptableObject.CreateInstance<HideTextNode>());
            stage.action.Add(PauseNode(5f, false));
            cutscene.stage.Add(stage);
            Assert.True(ActionManager.Instance.PlayQuestObject(cutscene, new Quest(), true));
            List<ActionBase> actions = ActionManager.Instance.StageQueue[0].ActionQueue;

            ActionManager.Instance.SkipDialogActions();
            Assert.True(actions[0].IsFinished);
            Assert.True(actions[1].IsFinished);
            Assert.IsType<ActionHideText>(actions[2]);
            Assert.Equal(ActionNode.State.Waiting, actions[2].CurrentState);
            Assert.Equal(ActionNode.State.Waiting, actions[3].CurrentState);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// A quest whose start cutscene is missing still starts and completes; the manager stays idle.
    /// </summary>
    [Fact]
    public void QuestWithMissingCutsceneStillRuns()
    {
        WithData("quests.xml", QuestsXml.Replace("onstart=\"\" onfinish=\"\" duration=\"0\" priceStars=\"1\" reward", "onstart=\"nosuchcutscene\" onfinish=\"\" duration=\"0\" priceStars=\"1\" reward"));
        try
        {
            QuestSystem.Instance.Initialize();
            Quest fence = QuestSystem.Instance.GetQuestByName("fence");
            Assert.Equal("nosuchcutscene", fence.ActionsOnStart);
            fence.Start();
            Assert.Equal(Quest.State.Complete, fence.Status);
            Assert.False(ActionManager.Instance.IsRunning);
            Assert.Empty(ActionManager.Instance.StageQueue);
        }
        finally
        {
            Done();
        }
    }

    /// <summary>
    /// A gift pack read from its asset gives each of its gifts: coins and a booster reach the
    /// player's progress; only a coin gift turns into a reward, a booster gift into a booster one.
    /// </summary>
    [Fact]
    public void GiftPackGivesItsGifts()
    {
        WithData("Gifts/pack.json", "{\"$type\": \"GiftsPack\", \"giftList\": [{\"$asset\": \"Gifts/coins\"}, {\"$asset\": \"Gifts/stars\"}, {\"$asset\": \"Gifts/lasso\"}]}",
            "Gifts/coins.json", "{\"$type\": \"WeightedCurrencyGift\", \"value\": 50, \"valueType\": \"Coins\", \"weight\": 2}",
            "Gifts/stars.json", "{\"$type\": \"WeightedCurrencyGift\", \"value\": 3, \"valueType\": \"Stars\", \"weight\": 1}",
            "Gifts/lasso.json", "{\"$type\": \"WeightedBoosterGift\", \"value\": 2, \"valueType\": \"Lasso\", \"weight\": 1}");
        try
        {
            Host.PersistentPath = Path.Combine(Path.GetTempPath(), "quest-tests-" + Guid.NewGuid().ToString("N"));
            GlobalStorageController.Instance.LocalStorage.SaveUserProgress(null);
            StorageController.Instance.ReadAll();
            Gifts.BasePack pack = Resources.Load<Gifts.BasePack>("Gifts/pack");
            GameController game = GameController.Instance;
            int coins = game.GetCurrency(SoftCurrencyType.Coins), stars = game.GetCurrency(SoftCurrencyType.Stars);
            int lassos = game.GetBoosterCount(BoosterType.Lasso);
            pack.ApplyAllGifts();
            Assert.Equal(coins + 50, game.GetCurrency(SoftCurrencyType.Coins));
            Assert.Equal(stars + 3, game.GetCurrency(SoftCurrencyType.Stars));
            Assert.Equal(lassos + 2, game.GetBoosterCount(BoosterType.Lasso));
            Assert.Equal(2f, ((Gifts.WeightedGiftNode)pack.GetGift(0)).Weight);
            Assert.IsType<CoinsReward>(pack.GetGift(0).ConvertToReward());
            Assert.Null(pack.GetGift(1).ConvertToReward());
            Assert.IsType<BoosterReward>(pack.GetGift(2).ConvertToReward());
        }
        finally
        {
            Done();
        }
    }
}
