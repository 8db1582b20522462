/*
 * Turns a quest building into its customizable form, applies the building's default customize
 * skin, opens the customization window and saves all storage. The action stays running until that
 * window's close callback fires. The callback may start the parent quest's build timer, then
 * finishes the action and reports the chosen skin to analytics. The building name and the no-wait
 * flag come from the action's XML.
 */
using System;
using System.Xml;
using RanchoBlastAnalytics;
using Assets.Scripts.Quests;
using UnityEngine;
using Assets.Scripts.Core;

namespace Assets.Scripts.Cutscene
{
	/// <summary>
	/// Открывает попап выбора цвета дома
	/// </summary>
	class ActionBuildingCustomize : ActionBuildingBase
	{
		public ActionBuildingCustomize()
		{
		}

		public override void Start()
		{
			base.Start();
			Customize();
		}

		public override void Finish()
		{
			base.Finish();
		}

		/// <summary>
		/// Left empty because this action is finished only by the window close callback, never by
		/// polling each frame.
		/// </summary>
		public override void Update()
		{
			
		}

		/// <summary>
		/// Skipping runs the same customization steps, so the window still opens and the close
		/// callback is registered as in Start.
		/// </summary>
		public override void ForceFinish()
		{
			base.ForceFinish();
			Customize();
		}

		/// <summary>
		/// The callback type is not checked, so any way of closing the window continues the quest.
		/// </summary>
		private void OnCustomizationWindowClosed(PopupCallbackParameters obj)
		{
			StartQuestTimer();
			Finish();
			TrackBuildingCustomized();
		}
		
		private void Customize()
		{
			var building = Building;
			if (building != null)
			{
				Debug.Log("Customize");
				building.MakeCustomizeable();
				building.ChangeCustomizeSkin(GetDefaultCustomizeSkin().Name,
					BuildingTransitionType.MakeCustomizable);
				// The window receives OnCustomizationWindowClosed as its close callback, and that
				// callback is what finishes this action.
				UIMainController.Instance.GetWindow<UIGameWindow>("GameUI")
					.OpenCustomizeBuildingWindow(building, OnCustomizationWindowClosed, true);
				MonoSingleton<StorageController>.Instance.SaveAll();
			}
		}

		private void StartQuestTimer()
		{
			// do not start the timer if the quest has already been completed
			if (ParentQuest.Status == Quest.State.Complete)
			{
				return;
			}

			var building = Building;
			// A Duration of zero or less means the quest has no timer, so the building keeps its
			// current skin and nothing is saved here.
			if (building != null && ParentQuest.Duration > 0) //started with "timer"
			{
				ParentQuest.TimedBuilding = BuildingName;

				// start project building timer
				ParentQuest.StartTimer();
				building.UpdateGameObjectCurrentSkin(BuildingTransitionType.Progress);
				MonoSingleton<StorageController>.Instance.SaveAll();
			}
		}

		private BuildingSkinOption GetDefaultCustomizeSkin()
		{
			return Building.GetDefaultCustomizeSkin();
		}

		private void TrackBuildingCustomized()
		{
			var parentQuestId = GetParentQuestId();
			var skin = Building.GetCurrentBuildingSkin();
			MonoSingleton<RanchoBlastAnalyticsController>.Instance.BuildingCustomized(
				parentQuestId,
				skin,
				Building);
		}

		/// <summary>
		/// Yields an empty string both when there is no parent quest and when the quest is already
		/// complete, so analytics cannot tell those two cases apart.
		/// </summary>
		private string GetParentQuestId()
		{
			var parentQuestId = string.Empty;
			if (ParentQuest == null)
			{
				return string.Empty;
			}

			if (ParentQuest.Status == Quest.State.Complete)
			{
				return string.Empty;
			}

			return ParentQuest.Id;
		}

		public override bool ReadXml(XmlReader subtree, Quest parent, ActionStage stage)
		{
			base.ReadXml(subtree, parent, stage);
			var name = string.Empty;
			var value = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType != XmlNodeType.Element) continue;
					name = subtree.Name;
					subtree.Read();
					value = subtree.Value;
					switch (name)
					{
						case "building": BuildingName = value;
							break;
						case "donotwaitforfinish": DoNotWaitForFinish = Convert.ToBoolean(value);
							break;
					}
				}
				return true;
			}
			catch (Exception e)
			{
				Debug.LogError(e.Message);
				Debug.LogErrorFormat("{0} {1}", name, value);
			}
			return false;
		}
	}
}
