using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Quests;

public class UIAnimalQuestsContainer : UIQuestsContainer
{
    public override void AddAvalailableQuests(bool needAnimation)
    {
        // The list is fetched again on every call, so each call adds one element per available
        // quest group.
        _availableQuests = QuestPack.GetAvailableQuestGroups();

        foreach (QuestGroup questGroup in _availableQuests)
        {
            AddQuestElement(questGroup, needAnimation);
        }
    }
}
