using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Quests;

public class UIAnimalQuestsContainer : UIQuestsContainer
{
    public override void AddAvalailableQuests(bool needAnimation)
    {
        // The list is fetched again on every call; AddQuestElement adds a row only for a group
        // that has none.
        _availableQuests = QuestPack.GetAvailableQuestGroups();

        foreach (QuestGroup questGroup in _availableQuests)
        {
            AddQuestElement(questGroup, needAnimation);
        }
    }
}
