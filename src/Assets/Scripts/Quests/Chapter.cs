/*
 * Builds a chapter from XML as a numbered set of days and tracks which day is active. ReadXml
 * numbers the days 1, 2, 3 and so on in document order and starts at day 1. Update and
 * RunZeroQuests forward to the current day. NextDay moves to the following day or asks the quest
 * system for the next chapter.
 */
using System;
using System.Collections.Generic;
using System.Xml;

namespace Assets.Scripts.Quests
{
    public class Chapter
    {
        public string Id;
        public string Title;
        public Dictionary<int, Day> Days;
        public int CurrentDayId;
        public int No;
        public int LocationIndex;

        public Chapter()
        {
            Days = new Dictionary<int, Day>();
        }

        public static Chapter ReadXml(XmlReader reader)
        {
            var chapter = new Chapter();
            reader.MoveToContent();
            chapter.Id = reader.GetAttribute("id");
            // Convert.ToInt32 turns a missing attribute (null) into 0.
            chapter.LocationIndex = Convert.ToInt32(reader.GetAttribute("locationindex"));

            // Ids count only days that were created, so a skipped day leaves no gap: three day
            // elements where the second fails give ids 1 and 2.
            int dayId = 1;
            while (reader.ReadToFollowing("day"))
            {
                if (reader.NodeType != XmlNodeType.Element)
                    continue;

                var day = BaseQuestPack.Create<Day>(reader.ReadSubtree());
                if (day == null)
                    continue;

                day.Id = dayId;
                day.ParentChapter = chapter;
                chapter.Days.Add(dayId, day);
                dayId++;
            }

            // With no days CurrentDayId stays 0, which GetCurrentDay treats as having no current
            // day.
            if (chapter.Days.Count > 0)
                chapter.CurrentDayId = 1;

            return chapter;
        }

        public Day GetCurrentDay()
        {
            if (CurrentDayId == 0)
                return null;

            Day day;
            return Days.TryGetValue(CurrentDayId, out day) ? day : null;
        }

        public void RunZeroQuests()
        {
            var day = GetCurrentDay();
            if (day != null)
                day.RunZeroQuests();
        }

        public void Update()
        {
            var day = GetCurrentDay();
            if (day != null)
                day.Update();
        }

        public void NextDay()
        {
            MonoSingleton<RanchoBlastAnalytics.RanchoBlastAnalyticsController>.Instance.LocationXdayXfinished(Id, CurrentDayId);

            // Because ids run consecutively from 1, the next id is missing only after the last
            // day.
            if (Days.ContainsKey(CurrentDayId + 1))
            {
                CurrentDayId++;
                RunZeroQuests();
            }
            else
            {
                MonoSingleton<QuestSystem>.Instance.NextChapter();
            }
        }
    }
}
