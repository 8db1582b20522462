/*
 * XML-mapped stage with a weight, a name that defaults to idle, and lists of condition and action
 * nodes. SetActions turns these into runtime objects on a given ActionStage.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
namespace Assets.Scripts.Cutscene
{
	[XmlRoot("stage")]
	public class ActionIdleNode : Node, IActionsContainer
	{
		[XmlAttribute("weight")]
		public int weight;
		[XmlAttribute("name")]
		public string stageName = "idle";
		[XmlElement("")]
		public List<ConditionNode> condition = new List<ConditionNode>();
		[XmlElement("")]
		public List<ActionNode> action = new List<ActionNode>();
		public void SetActions(ActionStage stage)
		{
			for (int i = 0; i < this.condition.Count; i++)
			{
				ActionConditionBase condition = this.condition[i].GetCondition();
				// Nodes that yield no condition or action are skipped; each kept object gets the
				// stage as its parent.
				if (condition != null)
				{
					stage.Conditions.Add(condition);
					condition.ParentStage = stage;
				}
			}
			for (int i = 0; i < this.action.Count; i++)
			{
				ActionBase action = this.action[i].GetAction(stage);
				if (action != null)
				{
					stage.ActionQueue.Add(action);
					action.ParentStage = stage;
				}
			}
		}
	}
}
