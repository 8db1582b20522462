/*
 * Toggles ground on existing, non-passable slots and marks the level changed.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GroundAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable)
            {
                return;
            }
			CreatorFieldAssistant.main.Ischanged = true;
			slot.AddOrRemoveGround();
        }
    }
}
