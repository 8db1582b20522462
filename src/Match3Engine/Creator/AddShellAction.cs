/*
 * Level-editor action that changes a slot's shell. Unlike the lock and blister actions, it checks
 * only that the slot exists. Add and Toggle both call AddOrRemoveShell with 1.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddShellAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

			CreatorFieldAssistant.main.Ischanged = true;

			switch (creatorActionType)
			{
				case CreatorActionType.Remove:
					slot.RemoveShell();
					break;
				case CreatorActionType.Add:
				case CreatorActionType.Toggle:
					slot.AddOrRemoveShell(1);
					break;
			}
        }
    }
}
