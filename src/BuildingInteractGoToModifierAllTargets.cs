/*
 * Sends one randomly chosen stage to every listed character that exists and is not busy, rather
 * than to one random target. Every ActionGoToNamedPoint in the stage is pointed at pointName, and
 * each character gets its own duplicate. Unlike the base class, ActionOwner is not set here, and
 * an empty targets array does nothing and logs nothing.
 */
using Assets.Scripts.Cutscene;
using UnityEngine;

public class BuildingInteractGoToModifierAllTargets : BuildingInteractGoToModifier
{
    public override void Action()
    {
        // Nothing to send when stagesByWeight is empty, since Random.Range(0, 0) returns 0.
        if (stagesByWeight.Count == 0)
            return;
        var action = stagesByWeight[Random.Range(0, stagesByWeight.Count)];
        if (!string.IsNullOrEmpty(pointName))
        {
            // FindAll, unlike the base class, redirects every go-to action in the stage.
            var acts = action.ActionQueue.FindAll(x => x is ActionGoToNamedPoint);
            for (int i = 0; i < acts.Count; i++)
            {
                var act = acts[i] as ActionGoToNamedPoint;
                act.DirectionToLookAfter = directionToLook;
                act.Target = pointName;
            }
        }
        action.Owner = ActionStage.StageType.Character;
        action.BaseWeight = action.Weight;
        // The stage is chosen once before this loop, so all targets receive the same stage.
        for (int i = 0; i < targets.Length; i++)
        {
            var targetName = targets[i];
            var target = GameController.Instance.GetCharacterByName(targetName);
            if (target && !target.CharacterAI.IsBusy)
            {
                target.CharacterAI.AddStageToActionQueue(action.DuplicateWithConditions(), true);
            }
        }
    }
}
