/*
 * Condition on whether a named building counts as built, where a customizable building also counts
 * as built. ReadXml reads only the buildingname element, so IsBuilded keeps its default of true
 * here.
 */
using System;
using System.Xml;
namespace Assets.Scripts.Cutscene
{
	internal class ActionConditionBuildingComplite : ActionConditionBase
	{
		public string BuildingName;
		public bool IsBuilded = true;
		public override void Update()
		{
			Building buildingByName = MonoSingleton<GameController>.Instance.Locations.GetBuildingByName(this.BuildingName);
			if (buildingByName != null)
			{
				// A customizable but unbuilt building with IsBuilded true gives true; a missing
				// building leaves the previous state untouched.
				this._state = ((buildingByName.IsCustomizable() || buildingByName.IsBuilded()) == this.IsBuilded);
			}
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
						buildingName = subtree.Value;
						if (text != null)
						{
							if (text == "buildingname")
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
				UnityEngine.Debug.LogError(ex.Message);
			}
			return false;
		}
	}
}
