/*
 * Highest-priority game event that starts the quest system's zero quests and counts as complete
 * once the action manager stops running.
 */
using Assets.Scripts.Cutscene;
using Assets.Scripts.Quests;

public class RunZeroQuestsGameEvent : BaseGameEvent
{
    public RunZeroQuestsGameEvent() : base(GameEventsPriority.Highest)
    {
    }

    public override string GetName()
    {
        return "runzeroquests";
    }

    public override bool IsCompleted()
    {
        return !ActionManager.Instance.IsRunning;
    }

    public override void Start()
    {
        QuestSystem.Instance.RunZeroQuests();
    }
}
