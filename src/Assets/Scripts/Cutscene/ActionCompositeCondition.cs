/*
 * Composite cutscene condition that is true when any stage has any condition currently true.
 * Update walks the stages in order, asks each condition node for its condition object, and stops
 * at the first one that reports true.
 */
using System.Collections.Generic;
namespace Assets.Scripts.Cutscene
{
	public class ActionCompositeCondition : ActionConditionBase
	{
		public List<ActionIdleNode> stages = new List<ActionIdleNode>();
		public override void Update()
		{
			for (int i = 0; i < this.stages.Count; i++)
			{
				ActionIdleNode actionIdleNode = this.stages[i];
				List<ActionConditionBase> list = new List<ActionConditionBase>();
				for (int j = 0; j < actionIdleNode.condition.Count; j++)
				{
					ConditionNode conditionNode = actionIdleNode.condition[j];
					ActionConditionBase condition = conditionNode.GetCondition();
					list.Add(condition);
				}
				// The first stage with a true condition ends the search, so stages after it are
				// not updated on this call.
				if (this.UpdateConditions(list))
				{
					this._state = true;
					return;
				}
			}
			this._state = false;
		}
		private bool UpdateConditions(List<ActionConditionBase> conditions)
		{
			for (int i = 0; i < conditions.Count; i++)
			{
				ActionConditionBase actionConditionBase = conditions[i];
				actionConditionBase.Update();
				if (actionConditionBase.GetState())
				{
					return true;
				}
			}
			return false;
		}
	}
}
