/*
 * Condition that is true once the game controller's losing streak value reaches minValue, read
 * from the minvalue element.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionLosingStreak : ActionConditionBase
	{
		public int minValue;
		public override void Update()
		{
			// The comparison is inclusive: with minValue 3, a streak of 3 passes; with minValue
			// left at 0, any non-negative streak passes.
			this._state = (MonoSingleton<GameController>.Instance.GetLosingStreakValue() >= this.minValue);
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
							if (text == "minvalue")
							{
								// Non-numeric text throws, so the catch below logs it and ReadXml
								// returns false.
								this.minValue = Convert.ToInt32(value);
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
