/*
 * Condition that is true when a named building's current skin string equals the expected one;
 * ReadXml reads both from the buildingname and buildingcurrentskin elements.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionBuildingCurrentSkin : ActionConditionBase
	{
		public string BuildingName;
		public string BuildingCurrentSkin;
		public override void Update()
		{
			Building buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(this.BuildingName);
			// An unknown building name forces false instead of keeping the old state.
			if (buildingByName == null)
			{
				this._state = false;
				return;
			}
			this._state = (buildingByName.CurrentSkin == this.BuildingCurrentSkin);
		}
		public override bool ReadXml(XmlReader subtree, ActionStage parent)
		{
			base.ReadXml(subtree, parent);
			string text = string.Empty;
			string buildingName = string.Empty;
			try
			{
				subtree.MoveToContent();
				while (subtree.Read())
				{
					if (subtree.NodeType.Equals(XmlNodeType.Element))
					{
						text = subtree.Name;
						subtree.Read();
						// Holds each element's text whatever its tag; the branches below decide
						// which field receives it.
						buildingName = subtree.Value;
						if (text != null)
						{
							if (!(text == "buildingname"))
							{
								if (text == "buildingcurrentskin")
								{
									this.BuildingCurrentSkin = buildingName;
								}
							}
							else
							{
								this.BuildingName = buildingName;
							}
						}
					}
				}
				return true;
			}
			catch (Exception ex)
			{
				// Read errors are logged and reported as false.
				UnityEngine.Debug.LogError(ex.Message);
			}
			return false;
		}
	}
}
