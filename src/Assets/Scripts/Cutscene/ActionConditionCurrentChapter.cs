/*
 * Condition that is true when the quest system's current chapter id equals ChapterName, which
 * ReadXml takes from the chaptername element.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionCurrentChapter : ActionConditionBase
	{
		public string ChapterName;
		public override void Update()
		{
			// This is a plain string equality, so a ChapterName that was never read, and is still
			// null, matches only a null current chapter id.
			this._state = (this.ChapterName == MonoSingleton<global::Assets.Scripts.Quests.QuestSystem>.Instance.CurrentChaperId);
		}
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string text = string.Empty;
			string chapterName = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType.Equals(XmlNodeType.Element))
					{
						text = subtree.Name;
						subtree.Read();
						chapterName = subtree.Value;
						if (text != null)
						{
							if (text == "chaptername")
							{
								this.ChapterName = chapterName;
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// Errors while reading are logged and the method returns false.
				UnityEngine.Debug.LogError(ex.Message);
			}
			return false;
		}
	}
}
