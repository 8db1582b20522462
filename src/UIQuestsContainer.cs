using System.Collections.Generic;
using Assets.Scripts.Quests;
using UnityEngine;

/// <summary>
/// The quest rows of a journal page: one UIQuestElement per available quest group of the current
/// pack, under elementsRoot.
/// </summary>
public class UIQuestsContainer : MonoBehaviour
{
    public Transform elementsRoot;
    public UIQuestElement elementTemplate;

    protected List<QuestGroup> _availableQuests = new List<QuestGroup>();
    protected UIQuestJournal _journal;

    private const string TOURNAMENT_QUEST_ID = "Tourn_Leaderboard";

    public BaseQuestPack QuestPack { get; private set; }

    public void Init(UIQuestJournal journal)
    {
        _journal = journal;
    }

    /// <summary>
    /// A new pack drops the rows of the previous one.
    /// </summary>
    public void SetQuestPack(BaseQuestPack pack)
    {
        if (QuestPack != pack)
        {
            RemoveAllQuests();
            QuestPack = pack;
        }
    }

    public void RemoveAllQuests()
    {
        foreach (UIQuestElement element in GetElements())
        {
            Destroy(element.gameObject);
        }
    }

    public void UpdateAllTexts()
    {
        foreach (UIQuestElement element in GetElements())
        {
            element.UpdateTexts();
        }
    }

    /// <summary>
    /// Drops the rows whose group has no available quest left and moves the others on to their
    /// group's current quest.
    /// </summary>
    public void RemoveCompletedQuests()
    {
        foreach (UIQuestElement element in GetElements())
        {
            if (element.GetQuestGroup().GetAvalailableQuest() == null)
            {
                Destroy(element.gameObject);
            }
            else
            {
                element.UpdateCurrentQuest();
            }
        }
    }

    /// <summary>
    /// Adds a row for each available group that has none yet.
    /// </summary>
    public virtual void AddAvalailableQuests(bool needAnimation)
    {
        _availableQuests = QuestPack.GetAvailableQuestGroups();

        foreach (QuestGroup questGroup in _availableQuests)
        {
            AddQuestElement(questGroup, needAnimation);
        }
    }

    /// <summary>
    /// A group that has its row already keeps it (a page that lists its groups on every open shows
    /// each once).
    /// </summary>
    protected void AddQuestElement(QuestGroup questGroup, bool needAnimation)
    {
        if (GetElements().Exists(x => x.GetQuestGroup() == questGroup))
            return;
        UIQuestElement element = Instantiate(elementTemplate, elementsRoot, false);
        element.ParentWindow = _journal;
        element.gameObject.SetActive(true);
        element.SetQuestGroup(questGroup);
        if (needAnimation)
        {
            element.PlaySpawnAnimation();
        }
    }

    /// <summary>
    /// Keeps the tournament quest row below the story quest rows.
    /// </summary>
    public void SortTournamentQuest(Transform root)
    {
        foreach (UIQuestElement element in root.GetComponentsInChildren<UIQuestElement>(true))
        {
            if (element.Quest != null && element.Quest.Id == TOURNAMENT_QUEST_ID)
            {
                element.transform.SetAsLastSibling();
            }
        }
    }

    /// <summary>
    /// The first row in hierarchy order, or null.
    /// </summary>
    public UIQuestElement GetFirstQuestElement()
    {
        return elementsRoot.GetComponentInChildren<UIQuestElement>();
    }

    // Rows still alive (a row destroys itself after its start animation).
    private List<UIQuestElement> GetElements()
    {
        List<UIQuestElement> elements = new List<UIQuestElement>(elementsRoot.GetComponentsInChildren<UIQuestElement>(true));
        elements.RemoveAll(x => x == null || x.GetQuestGroup() == null);
        return elements;
    }
}
