/*
 * Condition that is true while the game controller's absence time in minutes lies within an
 * inclusive range; ReadXml reads the bounds from the minabsencetime and maxabsencetime elements.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionAbsenceTime : ActionConditionBase
	{
		public int minAbsenceTime;
		public int maxAbsenceTime;
		public override void Update()
		{
			// With min 30 and max 60, absences of 30 and 60 pass and 61 fails; a bound that was
			// never read stays 0.
			this._state = (MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes >= this.minAbsenceTime && MonoSingleton<GameController>.Instance.AbsenceTimeInMinutes <= this.maxAbsenceTime);
		}
		public override bool GetState()
		{
			return base.GetState();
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
						// Moves from the element to its text node so that Value holds the
						// element's content.
						subtree.Read();
						a = subtree.Value;
						if (text != null)
						{
							if (!(text == "minabsencetime"))
							{
								if (text == "maxabsencetime")
								{
									this.maxAbsenceTime = Convert.ToInt32(a);
								}
							}
							else
							{
								this.minAbsenceTime = Convert.ToInt32(a);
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
