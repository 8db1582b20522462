/*
 * Toggles a chicken on existing, non-passable slots without a transporter and marks the level
 * changed.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class EggChickenAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable || slot.hasTransporter)
            {
                return;
            }

			CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveChicken();

		}
    }
}
