/*
 * Condition that compares LevelCount with the game controller's match-3 level. ReadXml takes the
 * count from match3level and parses the comparison kind by enum name from comparetype.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionMatch3Level : ActionConditionBase
	{
		public int LevelCount;
		public CompareType CompareType;
		public override void Update()
		{
			if (this.CompareType.Equals(CompareType.Equal))
			{
				this._state = (this.LevelCount == MonoSingleton<GameController>.Instance.GetMatch3Level(false, true));
				return;
			}
			if (this.CompareType == CompareType.Greater)
			{
				// Greater holds when the current level is at or above LevelCount: with LevelCount
				// 5, levels 5 and 6 pass and 4 fails.
				this._state = (this.LevelCount <= MonoSingleton<GameController>.Instance.GetMatch3Level(false, true));
				return;
			}
			if (this.CompareType == CompareType.Less)
			{
				// Less holds when the current level is below LevelCount; any other compare type
				// leaves the state unchanged.
				this._state = (this.LevelCount > MonoSingleton<GameController>.Instance.GetMatch3Level(false, true));
				return;
			}
		}
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string text = string.Empty;
			string value = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType.Equals(XmlNodeType.Element))
					{
						text = subtree.Name;
						subtree.Read();
						value = subtree.Value;
						if (text != null)
						{
							if (!(text == "match3level"))
							{
								if (text == "comparetype")
								{
									// Enum.Parse matches names case-sensitively, so an unknown
									// name throws into the catch below.
									this.CompareType = (CompareType)Enum.Parse(typeof(CompareType), value);
								}
							}
							else
							{
								this.LevelCount = int.Parse(value);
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
