/*
 * Level-editor action that changes the blister on a clicked slot. It ignores slots that don't
 * exist, are passable or carry a transporter, marks the level as changed, and then dispatches on
 * the configured action type.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddBlisterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable || slot.hasTransporter)
            {
                return;
            }

			CreatorFieldAssistant.main.Ischanged = true;

			switch (creatorActionType)
			{
				case CreatorActionType.Remove:
					slot.RemoveBlister();
					break;
				case CreatorActionType.Add:
				// Add and Toggle both go through AddOrRemoveBlister; only Remove uses the
				// dedicated removal call.
				case CreatorActionType.Toggle:
					slot.AddOrRemoveBlister();
					break;
			}
		}
    }
}
