/*
 * Models one quest, read from XML attributes plus an optional levelcurrency list. Its status moves
 * from Locked to Available to Building to Complete through MakeAvailable, Start, the timer methods
 * and Complete. QuestsOnStart and QuestsOnFinish name other quests in QuestSystem.AllQuests, and
 * each named quest gets MakeAvailable, which counts down its RequiredQuests. Timed quests keep an
 * absolute end timestamp and hand their timer to the building named in TimedBuilding; Update
 * detects expiry when called. Scripts for availability, start and finish run through ActionManager
 * only when it exists.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using Assets.Scripts.Cutscene;
using RanchoBlastAnalytics;

namespace Assets.Scripts.Quests
{
	public class Quest
	{
		public enum State
		{
			Locked,
			Available,
			Building,
			Complete,
		}

		public string Id;
		public string GroupId;
		public int RequiredQuests;
		public string Title;
		public List<string> QuestsOnStart = new List<string>();
		public List<string> QuestsOnFinish = new List<string>();
		public string IconId;
		public string reward;
		public int rewardAmount;
		public int DurationTotal;
		public string ActionsOnAvailable = string.Empty;
		public string ActionsOnStart = string.Empty;
		public string ActionsOnFinish = string.Empty;
		public SoftCurrencyType PriceType;
		public Dictionary<int, int> PriceCurrency = new Dictionary<int, int>();
		public int PriceStars;
		public int Duration;
		public State Status = State.Locked;
		public Day ParentDay;
		public EventPack ParentEventPack;
		public AnimalAreaPack AnimalAreaPack;
		public string TimedBuilding;
		public string SpeedupCharacter;
		public bool TimerActive = false;
		public bool Autostart;
		public bool EventsQuest;
		private bool calcCoins;

		/// <summary>
		/// Absolute timestamp in the units of GetCurrentTimestamp; stays 0 until StartTimer or
		/// RestartTimer sets it.
		/// </summary>
		private int _endTime = 0;

		public Quest()
		{

		}

		public Quest(Day parent)
		{
			ParentDay = parent;
		}

		public Quest(EventPack ePack)
		{
			ParentEventPack = ePack;
		}

		public Quest(AnimalAreaPack aPack)
		{
			AnimalAreaPack = aPack;
		}

        public static int GetCurrentTimestamp()
        {
            return DateTimeUtils.GetCurrentTime();
        }

		public static Quest ReadXml(XmlReader reader, Day parent)
		{
			Quest q = new Quest(parent);
			ReadXml(reader, ref q);
			return q;
		}

		public static Quest ReadXml(XmlReader reader, EventPack pack)
		{
			Quest q = new Quest(pack);
			ReadXml(reader, ref q);
			return q;
		}

		public static Quest ReadXml(XmlReader reader, AnimalAreaPack pack)
		{
			Quest q = new Quest(pack);
			ReadXml(reader, ref q);
			return q;
		}

		protected static void ReadXml(XmlReader reader, ref Quest q)
		{
			reader.MoveToContent();

			q.Id = reader.GetAttribute("id");
			// Without a groupId attribute, the quest id doubles as its group id.
			q.GroupId = reader.GetAttribute("groupId") ?? q.Id;
            q.IconId = reader.GetAttribute("icon");
			// Both attributes must be present and are comma-separated: "a,b" gives two entries,
			// and an empty value gives one empty-string entry.
			q.QuestsOnStart = new List<string>(reader.GetAttribute("questsOnStart").Split(new[] { ',' }));
			q.QuestsOnFinish = new List<string>(reader.GetAttribute("questsOnFinish").Split(new[] { ',' }));

		    q.Title = reader.GetAttribute("title");
		    // Convert.ToInt32 turns a missing attribute into 0, and a duration of 0 makes Start
		    // complete the quest at once.
		    q.Duration = Convert.ToInt32(reader.GetAttribute("duration"));
		    q.DurationTotal = q.Duration;
            q.ActionsOnAvailable = reader.GetAttribute("onavailable");
		    q.ActionsOnStart = reader.GetAttribute("onstart");
		    q.ActionsOnFinish = reader.GetAttribute("onfinish");
		    // Missing boolean attributes convert to false.
		    q.Autostart = Convert.ToBoolean(reader.GetAttribute("autostart"));
		    q.EventsQuest = Convert.ToBoolean(reader.GetAttribute("eventsquest"));
		    q.SpeedupCharacter = reader.GetAttribute("speedupcharacter");
            q.reward = reader.GetAttribute("reward");
		    q.rewardAmount = Convert.ToInt32(reader.GetAttribute("rewardAmount"));
		    q.calcCoins = Convert.ToBoolean(reader.GetAttribute("priceCoins"));

            string currencyType = reader.GetAttribute("priceType");
            // Stars is the default currency key for priceStars; PriceType itself is set only when
            // priceType is given.
            var priceType = SoftCurrencyType.Stars;
            if (!string.IsNullOrEmpty(currencyType))
            {
                q.PriceType = (SoftCurrencyType)Enum.Parse(typeof(SoftCurrencyType), currencyType);
                priceType = q.PriceType;
            }

            string priceAmount = reader.GetAttribute("priceStars");
            if (!string.IsNullOrEmpty(priceAmount))
            {
                q.PriceStars = Convert.ToInt32(reader.GetAttribute("priceStars"));
				if (q.PriceStars > 0)
				{
					// The price goes in under the chosen currency. With priceCoins true, a coins
					// entry is added too: priceStars 3 with StarsToCoinsPrice 100 adds 300 coins.
					q.PriceCurrency.Add((int)priceType, q.PriceStars);

                    if (q.calcCoins)
                    {
                        int coinsAmount = q.PriceStars * ResourceManager.GetGameSettings().StarsToCoinsPrice;
                        q.PriceCurrency.Add((int)SoftCurrencyType.Coins, coinsAmount);
                    }
				}
			}

		    // Each currency element adds its value under its type. For Stars with priceStars
		    // already set, the two add up: priceStars 5 plus a Stars value of 10 stores 15.
		    if (reader.ReadToFollowing("levelcurrency"))
		    {
		        while (reader.ReadToFollowing("currency"))
		        {
		            SoftCurrencyType type = (SoftCurrencyType) Enum.Parse(typeof (SoftCurrencyType),
		                reader.GetAttribute("type"));
		            int val = Convert.ToInt32(reader.GetAttribute("value"));
		            if (type == SoftCurrencyType.Stars && q.PriceStars > 0)
		            {
		                val += q.PriceStars;
		                q.PriceCurrency[(int) type] = val;
		            }
		            else
		            {
		                q.PriceCurrency.Add((int) type, val);
		            }
		        }
		    }

		    q.Status = State.Locked;
		}

		/// <summary>
		/// Moves the quest to Building, runs its onstart script followed by the quest's start final
		/// actions, then offers availability to every quest in QuestsOnStart.
		/// </summary>
		public void Start()
		{
			Status = State.Building;

			if (ActionManager.Instance != null)
			{
				// ReadFromScriptableObject has to succeed before any actions are queued and
				// started.
				if (ActionsOnStart != string.Empty && ActionManager.Instance.ReadFromScriptableObject(ActionsOnStart, this, true))
				{
					ActionManager.Instance.AddQuestStartFinalActions(this);
					ActionManager.Instance.DoStart();
				}
			}

			var system = QuestSystem.Instance;
			foreach (var groupId in this.QuestsOnStart)
			{
				if (system.AllQuests.ContainsKey(groupId))
					system.AllQuests[groupId].MakeAvailable();
			}

			// Zero duration means no timer, so the quest finishes right away.
			if (Duration == 0)
				Complete();
		}

		public void StartTimer()
		{
			if (Duration == 0)
			{
				Complete();
				return;
			}

			TimerActive = true;
			Building b;
			b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
			if (b == null)
			{
				return;
			}

			b.StartTimedBuild(this);

			// The end is now plus Duration: now 1000 with duration 60 gives 1060. Progress is
			// saved after the building starts its timed build.
			_endTime = GetCurrentTimestamp() + Duration;

			QuestSystem.Instance.SaveProgress();
		}

		public void RestartTimer(int endTime)
		{
		    if (string.IsNullOrEmpty(TimedBuilding))
		        return;

		    Building b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
		    if(b == null)
		        return;

		    _endTime = endTime;
		    TimerActive = true;

		    // Duration becomes the time left, held at 1 or more. This keeps a restored timer whose
		    // end has passed counted as timed, since Duration 0 makes Update and GetEndTime treat
		    // the quest as untimed.
		    Duration = endTime - GetCurrentTimestamp();
		    if(Duration <= 0)
		        Duration = 1;

		    b.StartTimedBuild(this);
		}

		// return timestamp
		public int GetEndTime()
		{
			// 0 means the quest has no timer.
			if (Duration == 0)
				return 0;
			return _endTime;
		}

		// returns seconds left
		public int GetRemainingTime()
		{
			// Clamped at 0 once the end passes: end 1060 checked at 1100 gives 0.
			int time = _endTime - GetCurrentTimestamp();
			if (time < 0)
				return 0;
			return time;
		}

		public int GetSkipPrice()
		{
            // The remaining seconds, not a coin count, go to GetSpeedUpPrice.
            int coinsToSkip = GetRemainingTime();
            return ResourceManager.GetGameSettings().GetSpeedUpPrice(coinsToSkip);
		}

		public bool SkipTimer()
		{
			// Read before spending, so the analytics call can report the seconds skipped as
			// DurationTotal minus timeLeft.
			int timeLeft = GetRemainingTime();
			int skipPrice = GetSkipPrice();

			if (GameController.Instance.TrySpendCoins(skipPrice, PurchaseCategory.Quests, Id))
			{
				// Duration 0 makes Update ignore this quest from now on.
				Duration = 0;

				Building b;
				b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
				// Coins have been spent by this point; without a building the quest completes here
				// and is not tracked.
				if (b == null)
				{
					Complete();
					return true;
				}

				// When a building exists, Complete is not called here; the building's
				// BuildTimerTimeout is invoked with true instead.
				b.BuildTimerTimeout(true);
				TimerActive = false;

				QuestSystem.Instance.SaveProgress();

			    if (AnalyticsController.HasInstance)
			        AnalyticsController.Instance.TrackBuildingSpeedUp(Id, DurationTotal, DurationTotal - timeLeft, skipPrice);
                
			    return true;
			}
			return false;
		}

		public string GetQuestIconName()
		{
            return IconId;
		}

		public void Update()
		{
			if (!TimerActive)
				return; // nothing to do
			if (Duration == 0)
				return; // no timer

			// check for timer timeout
			if (_endTime < GetCurrentTimestamp() && TimedBuilding != string.Empty)
			{
				Building b;
				b = GameController.Instance.Locations.GetBuildingByName(TimedBuilding);
				if (b == null)
				{
					Complete();
				}
				else
				{
					b.BuildTimerTimeout(false);
					TimerActive = false;
					Duration = 0;
				}
			}


		}

		public void Complete()
		{
			// TimedBuilding is cleared even on repeat calls, because this runs before the early
			// return.
			TimedBuilding = String.Empty;
			if (Status == State.Complete)
				return; // reduce spam - quest can requre several quests and be complete x times (once for each required quest)
			Status = State.Complete;
			TimerActive = false;

			if (ActionManager.Instance != null)
			{
				if (ActionsOnFinish != string.Empty && ActionManager.Instance.ReadFromScriptableObject(ActionsOnFinish, this, true))
				{
					ActionManager.Instance.DoStart();
				}
			}

			var system = QuestSystem.Instance;
			for(int i = 0; i < this.QuestsOnFinish.Count; i++)
			{
				var groupId = this.QuestsOnFinish[i];
				// The NEXTDAY entry advances the current chapter's day, and is still looked up as
				// a quest id afterwards like any other entry.
				if (groupId == "NEXTDAY")
				{
					system.GetCurrentChapter().NextDay();
				}
				if (system.AllQuests.ContainsKey(groupId))
					system.AllQuests[groupId].MakeAvailable();
			}

			// Runs only after all finish-unlocks. Analytics is told about the completion only when
			// its controller exists.
			system.RunZeroQuests();
            if (RanchoBlastAnalyticsController.HasInstance)
            {
                RanchoBlastAnalyticsController.Instance.QuestCompleted(this);
            }
		}

		public void MakeAvailable(bool execute = true)
		{
			if (Status == State.Complete)
				return;

			// Each call counts down one prerequisite. With RequiredQuests 2, the first call leaves
			// 1 and stops; the second reaches 0 and makes the quest Available. A quest already
			// Building keeps its status, but the count still drops.
			RequiredQuests--;
			if (RequiredQuests <= 0 && Status != State.Building)
			{
				Status = State.Available;

				if (ActionManager.Instance != null)
				{
					if (ActionsOnAvailable != string.Empty)
					{
						// With execute false, the quest becomes Available without running its
						// onavailable script.
						if (execute && ActionManager.Instance.ReadFromScriptableObject(ActionsOnAvailable, this, false))
						{
							ActionManager.Instance.DoStart();
						}
					}
				}
			}
		}
	}
}
