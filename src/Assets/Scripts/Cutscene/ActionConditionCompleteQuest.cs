/*
 * Condition on a quest's completion. Update looks the quest up by name in the quest system and
 * compares its Complete status with isComplete; ReadXml sets both from the questid and iscomplete
 * elements.
 */
using System;
using System.Xml;
using global::Assets.Scripts.Quests;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionCompleteQuest : ActionConditionBase
	{
		public string QuestName;
		public bool isComplete;
		public override void Update()
		{
			Quest questByName = MonoSingleton<global::Assets.Scripts.Quests.QuestSystem>.Instance.GetQuestByName(this.QuestName);
			if (questByName == null)
			{
				// A quest that cannot be found gives false, whether isComplete asks for complete
				// or not complete.
				this._state = false;
				return;
			}
			// The four branches below reduce to state = (flag == isComplete); for example,
			// isComplete false with a quest still in progress gives true.
			bool flag = questByName.Status == Quest.State.Complete;
			if (this.isComplete && flag)
			{
				this._state = true;
				return;
			}
			if (this.isComplete && !flag)
			{
				this._state = false;
				return;
			}
			if (!this.isComplete && flag)
			{
				this._state = false;
				return;
			}
			if (!this.isComplete && !flag)
			{
				this._state = true;
				return;
			}
		}
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string text = string.Empty;
			string a = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType.Equals(XmlNodeType.Element))
					{
						text = subtree.Name;
						subtree.Read();
						a = subtree.Value;
						if (text != null)
						{
							if (!(text == "questid"))
							{
								if (text == "iscomplete")
								{
									this.isComplete = Convert.ToBoolean(a);
								}
							}
							else
							{
								this.QuestName = a;
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				UnityEngine.Debug.LogError(ex.Message);
			}
			return false;
		}
	}
}
