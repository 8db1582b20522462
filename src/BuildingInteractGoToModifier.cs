/*
 * On interaction, picks one random name from targets and, if that character exists and is not
 * busy, picks a random stage from stagesByWeight. When pointName is set, the stage's first
 * ActionGoToNamedPoint is pointed at it with directionToLook. The stage is then assigned to the
 * character's AI and a duplicate is queued. An empty targets array only logs an exception, and
 * only in DebugMode2.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class BuildingInteractGoToModifier : BuildingInteractModifier
{
    [SerializeField]
    public string pointName;

    public int directionToLook;

    public string[] targets;

    public override void Action()
    {
        if (targets.Length > 0)
        {
            // The integer Random.Range excludes its maximum, so three targets give an index from 0
            // to 2.
            var targetName = targets[Random.Range(0, targets.Length)];
            var target = GameController.Instance.GetCharacterByName(targetName);
            if (target && !target.CharacterAI.IsBusy && stagesByWeight.Count > 0)
            {
                var action = stagesByWeight[Random.Range(0, stagesByWeight.Count)];
                if (!string.IsNullOrEmpty(pointName))
                {
                    // Find returns the first go-to action only, and the edit is made on the stage
                    // stored in stagesByWeight, so it stays there for later calls.
                    var act = (ActionGoToNamedPoint)action.ActionQueue.Find(e => e.GetType() == typeof(ActionGoToNamedPoint));
                    act.DirectionToLookAfter = directionToLook;
                    act.Target = pointName;
                }
                action.Owner = ActionStage.StageType.Character;
                action.ActionOwner = target.CharacterAI;
                action.BaseWeight = action.Weight;
                // The stage that is queued is the result of DuplicateWithConditions, not the
                // stored stage.
                target.CharacterAI.AddStageToActionQueue(action.DuplicateWithConditions(), true);
            }
        }
        else
        {
            if (ResourceManager.GetGeneralSettings().DebugMode2)
            {
                Debug.LogException(new System.Exception(transform.name + " BuildingInteractGoToModifier \"Targets\" are empty."));
            }
        }
    }
}
