/*
 * Loads a named idle object from the BuildingInteractScriptableObjects action assets and expands
 * its action stages into a list weighted by stage weight. StartInteract runs Init and calls Action
 * only if loading succeeded; Action is virtual and empty here.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Cutscene;
using CharacterSystem;
using UnityEngine;

[RequireComponent(typeof(BuildingInteract))]
public class BuildingInteractModifier : MonoBehaviour
{
	public string objectName;
	private IdleObject idleObject;

	[HideInInspector]
	public List<ActionStage> stages;

	[HideInInspector]
	public List<ActionStage> stagesByWeight;

	public virtual void StartInteract()
	{
		if (Init())
		{
			Action();
		}
	}

	public bool Init()
	{
		// stages is rebuilt on each call, but stagesByWeight is replaced only when at least one
		// stage exists, so with no stages it keeps its previous contents.
		stages = new List<ActionStage>();

		idleObject = AssetBundlesLoader.Instance.GetActionAsset("BuildingInteractScriptableObjects", objectName) as IdleObject;

		if (idleObject)
		{
			idleObject.GetActionStages(ref stages);
			if (stages.Count > 1)
			{
				int weightSum = stages.Select(s => s.Weight).Sum();
				if (weightSum == 0)
				{
					if (ResourceManager.GetGeneralSettings().DebugMode2)
						Debug.LogException(new System.Exception("{0} sum of weights is 0" + idleObject.name));
					return false;
				}

				stagesByWeight = new List<ActionStage>();
				// Each stage is added once per unit of Weight when its conditions pass, so weights
				// 3 and 1 give A, A, A, B.
				for (int i = 0; i < stages.Count; i++)
				{
					for (int j = 0; j < stages[i].Weight; j++)
					{
						stages[i].BaseWeight = stages[i].Weight;
						stages[i].UpdateConditions();
						if (stages[i].UpdateConditions())
							stagesByWeight.Add(stages[i]);
					}
				}
			}
			else if (stages.Count > 0)
			{
				// A single stage is used as is, with no weight or condition check, and the same
				// list object is shared with stages.
				stagesByWeight = stages;
			}
			return true;
		}
		else
		{
			if (ResourceManager.GetGeneralSettings().DebugMode2)
				Debug.LogException(new MissingReferenceException("BuildingInteractScriptableObjects/" + objectName + " Transform:" + transform.name));
			return false;
		}
	}

	public virtual void Action()
	{
	}
}
