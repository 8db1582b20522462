/*
 * Loads quest definitions from an XML settings asset into chapters, event packs and animal-area
 * packs. It then gathers every pack's quests and quest groups into flat lookup tables and marks
 * quests that no other quest points to as available. Initialize resets all tables and then calls
 * ReadXml. The chapter accessors depend on CurrentChaperId, which ReadXml sets only when at least
 * one chapter loads. NextChapter moves to the chapter numbered one higher, runs its zero quests
 * and notifies the game controller and analytics.
 */
using Assets.Scripts.Core;
using RanchoBlastAnalytics;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using UnityEngine;

namespace Assets.Scripts.Quests
{
	public class QuestSystem : MonoSingleton<QuestSystem>
	{
		/// <summary>
		/// Keyed by chapter Id; each chapter's No is its 1-based position in the mainstory section.
		/// </summary>
		public Dictionary<string, Chapter> Chapters = new Dictionary<string, Chapter>();

		public Dictionary<string, EventPack> EventPacks = new Dictionary<string, EventPack>();

		public Dictionary<string, AnimalAreaPack> AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();

		/// <summary>
		/// Null until Initialize creates them, so CollectAllQuests and CollectAllQuestGroups need
		/// Initialize to have run first.
		/// </summary>
		public Dictionary<string, Quest> AllQuests;

		public Dictionary<string, QuestGroup> AllQuestGroups;

		/// <summary>
		/// Stays null until ReadXml loads a chapter; Dictionary.ContainsKey throws on a null key,
		/// so the chapter getters need a successful load first.
		/// </summary>
		public string CurrentChaperId;

		public string PrevChaperId;

		public EventPackSettings eventSettings;

		/// <summary>
		/// The quests' progress outlives scene loads, as the GameController that drives it does.
		/// </summary>
		protected override void Init()
		{
			DontDestroyOnLoad(gameObject);
		}

		/// <summary>
		/// Fresh dictionaries come first because the loaders use Add, which would throw on keys
		/// left over from an earlier load.
		/// </summary>
		public void Initialize()
		{
			Chapters = new Dictionary<string, Chapter>();
			EventPacks = new Dictionary<string, EventPack>();
			AnimalAreaPacks = new Dictionary<string, AnimalAreaPack>();
			AllQuests = new Dictionary<string, Quest>();
			AllQuestGroups = new Dictionary<string, QuestGroup>();
			ReadXml();
		}

		public bool ReadXml()
		{
			eventSettings = MonoSingleton<AssetBundlesLoader>.Instance.GetEventPackSettingsAsset(null, "EventPackSettings");
			TextAsset settingsXMLAsset = MonoSingleton<AssetBundlesLoader>.Instance.GetSettingsXMLAsset(null, "quests");
			if (!settingsXMLAsset)
			{
				if (ResourceManager.GetGeneralSettings().DebugMode2)
				{
					Debug.Log("Problem loading XML");
				}
				return false;
			}
			// Numbers chapters in document order: the first chapter element gets No 1, the next 2,
			// and so on.
			int num = 1;
			XmlReader xmlReader = XmlReader.Create(new MemoryStream(settingsXMLAsset.bytes));
			xmlReader.MoveToContent();
			// Only element nodes are examined; any element name other than the three section names
			// falls through the switch unchanged.
			while (xmlReader.Read())
			{
				if (xmlReader.NodeType != XmlNodeType.Element)
				{
					continue;
				}
				switch (xmlReader.Name)
				{
				case "mainstory":
				{
					XmlReader reader2 = xmlReader.ReadSubtree();
					while (reader2.ReadToFollowing("chapter"))
					{
						if (reader2.NodeType == XmlNodeType.Element && reader2.Name == "chapter")
						{
							Chapter chapter2 = Chapter.ReadXml(reader2.ReadSubtree());
							chapter2.No = num;
							// Add throws if two chapters share an Id.
							Chapters.Add(chapter2.Id, chapter2);
							num++;
						}
					}
					break;
				}
				case "events":
				{
					XmlReader reader3 = xmlReader.ReadSubtree();
					while (reader3.ReadToFollowing("eventpack"))
					{
						if (reader3.NodeType != XmlNodeType.Element || !(reader3.Name == "eventpack"))
						{
							continue;
						}
						// Create can return null, and such packs are skipped; each accepted pack
						// is also registered with the event settings.
						EventPack eventPack = BaseQuestPack.Create<EventPack>(reader3.ReadSubtree());
						if (eventPack != null)
						{
							EventPacks.Add(eventPack.Id, eventPack);
							eventSettings.SetCondition(eventPack);
						}
					}
					break;
				}
				case "animalareas":
				{
					XmlReader reader = xmlReader.ReadSubtree();
					while (reader.ReadToFollowing("animalarea"))
					{
						if (reader.NodeType == XmlNodeType.Element)
						{
							AnimalAreaPack animalAreaPack = BaseQuestPack.Create<AnimalAreaPack>(reader.ReadSubtree());
							if (animalAreaPack != null)
							{
								AnimalAreaPacks.Add(animalAreaPack.Id, animalAreaPack);
							}
						}
					}
					break;
				}
				}
			}
			// With no chapters, ReadXml returns false and builds no quest tables, even if packs
			// were read. Relations run last because they read AllQuests.
			if (Chapters.Count > 0)
			{
				// Starts at whichever chapter the dictionary enumerates first.
				CurrentChaperId = Chapters.First().Key;
				CollectAllQuests();
				CollectAllQuestGroups();
				UpdateQuestsRelations();
				return true;
			}
			return false;
		}

		public void SaveProgress()
		{
			StorageController.Instance.SaveAll(false, false, false);
		}

		public List<EventPack> GetCurrentEventPacks()
		{
			List<EventPack> list = new List<EventPack>();
			foreach (KeyValuePair<string, EventPack> eventPack in EventPacks)
			{
				list.Add(eventPack.Value);
			}
			return list;
		}

		/// <summary>
		/// Keeps only the quests whose status is Available or Building, out of each pack's
		/// GetAvailableQuests list.
		/// </summary>
		public List<Quest> GetAvailableEventQuests()
		{
			List<Quest> list = new List<Quest>();
			List<EventPack> currentEventPacks = GetCurrentEventPacks();
			for (int i = 0; i < currentEventPacks.Count; i++)
			{
				for (int j = 0; j < currentEventPacks[i].GetAvailableQuests().Count; j++)
				{
					if (currentEventPacks[i].GetAvailableQuests()[j].Status == Quest.State.Available || currentEventPacks[i].GetAvailableQuests()[j].Status == Quest.State.Building)
					{
						list.Add(currentEventPacks[i].GetAvailableQuests()[j]);
					}
				}
			}
			return list;
		}

		public AnimalAreaPack GetAnimalAreaPack(string key)
		{
			if (AnimalAreaPacks.ContainsKey(key))
			{
				return AnimalAreaPacks[key];
			}
			return null;
		}

		public Chapter GetCurrentChapter()
		{
			if (Chapters.ContainsKey(CurrentChaperId))
			{
				return Chapters[CurrentChaperId];
			}
			return null;
		}

		/// <summary>
		/// Returns the 1-based chapter number, or -1 when the current id matches no chapter.
		/// </summary>
		public int GetCurrentChapterIndex()
		{
			if (Chapters.ContainsKey(CurrentChaperId))
			{
				return Chapters[CurrentChaperId].No;
			}
			return -1;
		}

		/// <summary>
		/// LINQ Max throws InvalidOperationException when Chapters is empty.
		/// </summary>
		public int GetChaptersMaxNumber()
		{
			return Chapters.Max((KeyValuePair<string, Chapter> x) => x.Value.No);
		}

		/// <summary>
		/// Searches for No + 1: from chapter 2 it looks for No 3, and from the last chapter it
		/// finds none and returns false with nothing changed. The ids switch before RunZeroQuests
		/// because that call reads the current chapter.
		/// </summary>
		public bool NextChapter()
		{
			int num = 0;
			if (Chapters.ContainsKey(CurrentChaperId))
			{
				num = Chapters[CurrentChaperId].No;
				foreach (KeyValuePair<string, Chapter> chapter in Chapters)
				{
					if (chapter.Value.No == num + 1)
					{
						PrevChaperId = CurrentChaperId;
						CurrentChaperId = chapter.Key;
						RunZeroQuests();
						MonoSingleton<GameController>.Instance.OnChapterSwitch();
						MonoSingleton<RanchoBlastAnalyticsController>.Instance.SetTrackEventsOnSaveCompleteFlag();
						MonoSingleton<RanchoBlastAnalyticsController>.Instance.LocationUnlocked(CurrentChaperId);
						return true;
					}
				}
			}
			return false;
		}

		/// <summary>
		/// Merges quests from every chapter day, event pack and animal-area pack into one table;
		/// Add throws if two sources share a quest key.
		/// </summary>
		public void CollectAllQuests()
		{
			foreach (KeyValuePair<string, Chapter> chapter in Chapters)
			{
				foreach (KeyValuePair<int, Day> day in chapter.Value.Days)
				{
					foreach (KeyValuePair<string, Quest> quest in day.Value.Quests)
					{
						AllQuests.Add(quest.Key, quest.Value);
					}
				}
			}
			foreach (KeyValuePair<string, EventPack> eventPack in EventPacks)
			{
				foreach (KeyValuePair<string, Quest> question in eventPack.Value.Quests)
				{
					AllQuests.Add(question.Key, question.Value);
				}
			}
			foreach (KeyValuePair<string, AnimalAreaPack> animalAreaPack in AnimalAreaPacks)
			{
				foreach (KeyValuePair<string, Quest> quest2 in animalAreaPack.Value.Quests)
				{
					AllQuests.Add(quest2.Key, quest2.Value);
				}
			}
		}

		public void CollectAllQuestGroups()
		{
			foreach (KeyValuePair<string, Chapter> chapter in Chapters)
			{
				foreach (KeyValuePair<int, Day> day in chapter.Value.Days)
				{
					foreach (KeyValuePair<string, QuestGroup> questGroup in day.Value.QuestGroups)
					{
						AllQuestGroups.Add(questGroup.Key, questGroup.Value);
					}
				}
			}
			foreach (KeyValuePair<string, AnimalAreaPack> animalAreaPack in AnimalAreaPacks)
			{
				foreach (KeyValuePair<string, QuestGroup> questGroup2 in animalAreaPack.Value.QuestGroups)
				{
					AllQuestGroups.Add(questGroup2.Key, questGroup2.Value);
				}
			}
			foreach (KeyValuePair<string, EventPack> eventPack in EventPacks)
			{
				foreach (KeyValuePair<string, QuestGroup> questGroup3 in eventPack.Value.QuestGroups)
				{
					AllQuestGroups.Add(questGroup3.Key, questGroup3.Value);
				}
			}
		}

		/// <summary>
		/// Linear scan that matches on each quest's Id property rather than on its dictionary key.
		/// </summary>
		public Quest GetQuestByName(string name)
		{
			foreach (KeyValuePair<string, Quest> allQuest in AllQuests)
			{
				if (allQuest.Value.Id == name)
				{
					return allQuest.Value;
				}
			}
			return null;
		}

		public void UpdateFromLoadScene()
		{
			foreach (KeyValuePair<string, EventPack> eventPack in EventPacks)
			{
				eventPack.Value.TryRunEventPack();
			}
		}

		/// <summary>
		/// Calls straight into GetCurrentChapter's result, so it throws when no current chapter
		/// exists.
		/// </summary>
		public void RunZeroQuests()
		{
			GetCurrentChapter().RunZeroQuests();
		}

		public void Update()
		{
			Chapter currentChapter = GetCurrentChapter();
			if (currentChapter != null)
			{
				currentChapter.Update();
			}
		}

		/// <summary>
		/// RequiredQuests counts how many quests list this one in QuestsOnStart or QuestsOnFinish.
		/// Counts are zeroed first so repeated calls don't accumulate, and names missing from
		/// AllQuests are ignored. For example, if A starts B and C finishes into B, B ends at 2 and
		/// keeps its status. A and C, if no one lists them, are set to Available whatever status
		/// they had.
		/// </summary>
		public void UpdateQuestsRelations()
		{
			foreach (KeyValuePair<string, Quest> allQuest in AllQuests)
			{
				allQuest.Value.RequiredQuests = 0;
			}
			foreach (KeyValuePair<string, Quest> allQuest2 in AllQuests)
			{
				Quest value = allQuest2.Value;
				if (value.QuestsOnStart.Count > 0)
				{
					foreach (string item in value.QuestsOnStart)
					{
						if (AllQuests.ContainsKey(item))
						{
							AllQuests[item].RequiredQuests++;
						}
					}
				}
				if (value.QuestsOnFinish.Count <= 0)
				{
					continue;
				}
				foreach (string item2 in value.QuestsOnFinish)
				{
					if (AllQuests.ContainsKey(item2))
					{
						AllQuests[item2].RequiredQuests++;
					}
				}
			}
			foreach (KeyValuePair<string, Quest> allQuest3 in AllQuests)
			{
				if (allQuest3.Value.RequiredQuests == 0)
				{
					allQuest3.Value.Status = Quest.State.Available;
				}
			}
		}
	}
}
