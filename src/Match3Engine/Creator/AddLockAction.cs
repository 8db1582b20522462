/*
 * Level-editor action that changes the lock on a slot. It skips missing, passable and transporter
 * slots. Add and Toggle both call AddOrRemoveLock with 1, and Remove clears the lock.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddLockAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable || slot.hasTransporter)
                return;

			CreatorFieldAssistant.main.Ischanged = true;

			switch (creatorActionType)
			{
				case CreatorActionType.Remove:
					slot.RemoveLock();
					break;
				case CreatorActionType.Add:
				case CreatorActionType.Toggle:
					slot.AddOrRemoveLock(1);
					break;
			}
        }
    }
}
