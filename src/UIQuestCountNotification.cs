using Assets.Scripts.Quests;
using TMPro;
using UnityEngine;

/// <summary>
/// The badge on the journal button that counts the quests available now (current day and current
/// event packs); hidden when there are none.
/// </summary>
public class UIQuestCountNotification : MonoBehaviour
{
    public TMP_Text countText;
    public GameObject badge;

    public void UpdateCount()
    {
        int count = 0;
        if (QuestSystem.HasInstance)
        {
            Chapter chapter = QuestSystem.Instance.GetCurrentChapter();
            Day day = chapter != null ? chapter.GetCurrentDay() : null;
            if (day != null)
            {
                count += day.GetAvailableQuests().Count;
            }
            foreach (EventPack pack in QuestSystem.Instance.GetCurrentEventPacks())
            {
                count += pack.GetAvailableQuests().Count;
            }
        }

        countText.text = count.ToString();
        badge.SetActive(count > 0);
    }
}
