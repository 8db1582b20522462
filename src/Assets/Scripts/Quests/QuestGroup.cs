/*
 * Keeps an ordered list of quests under one group id and answers queries by scanning that list
 * from the front. A quest counts as open when its status is Available or Building, and each lookup
 * returns the first match in list order or null.
 */
using System.Collections.Generic;
using System.Linq;

namespace Assets.Scripts.Quests
{
    public class QuestGroup
    {
        public QuestGroup(string groupId)
        {
            GroupId = groupId;
        }

        public string GroupId { get; private set; }

        public bool IsSingleQuestGroup()
        {
            return _quests.Count == 1;
        }

        public void AddQuest(Quest quest)
        {
            _quests.Add(quest);
        }

        public Quest GetAvalailableQuest()
        {
            // Returns the earliest open quest, so list order decides which quest the group offers
            // next.
            for (int i = 0; i < _quests.Count; i++)
            {
                if (_quests[i].Status == Quest.State.Available ||
                    _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }

            return null;
        }

        public Quest GetLastCompletedQuest()
        {
            // Finds the first open quest at index 1 or later whose predecessor is Complete and
            // returns that predecessor; for statuses Complete, Complete, Available it returns the
            // second quest, and an open quest at index 0 is never considered.
            for (int i = 0; i < _quests.Count; i++)
            {
                if (i > 0)
                {
                    if (_quests[i].Status == Quest.State.Available ||
                        _quests[i].Status == Quest.State.Building)
                    {
                        if (_quests[i - 1].Status == Quest.State.Complete)
                        {
                            return _quests[i - 1];
                        }
                    }
                }
            }

            return null;
        }

        public Quest GetAvalailableEventsQuest()
        {
            for (int i = 0; i < _quests.Count; i++)
            {
                // Events quests that autostart are skipped, so only non-autostart events quests
                // can be returned.
                if (!_quests[i].EventsQuest)
                {
                    continue;
                }

                if (_quests[i].Autostart)
                {
                    continue;
                }

                if (_quests[i].Status == Quest.State.Available ||
                    _quests[i].Status == Quest.State.Building)
                {
                    return _quests[i];
                }
            }

            return null;
        }

        public int GetGuestsCount()
        {
            return _quests.Count;
        }

        public int GetCompletedGuestsCount()
        {
            return _quests.Count(q => q.Status == Quest.State.Complete);
        }

        public bool GroupIsCompleted()
        {
            // An empty group counts as completed, since both counts are zero.
            return _quests.Count == _quests.Count(q => q.Status == Quest.State.Complete);
        }

        public List<Quest> _quests = new List<Quest>();
    }
}
