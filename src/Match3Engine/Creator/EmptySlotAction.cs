/*
 * Toggles, adds or clears the empty state of an existing, non-passable editor slot through
 * CreatorSlot.AddOrRemoveEmpty.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class EmptySlotAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public EmptySlotAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            // Rejected slots return before Ischanged is set, so they do not mark the level as
            // changed.
            if (!slot.exist || slot.passable)
                return;

            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    {
                        // Toggle inverts the slot's current empty flag.
                        slot.AddOrRemoveEmpty(!slot.empty);
                        break;
                    }
                case CreatorActionType.Add:
                    {
                        slot.AddOrRemoveEmpty(true);
                        break;
                    }
                case CreatorActionType.Remove:
                    {
                        slot.AddOrRemoveEmpty(false);
                        break;
                    }
            }
        }
    }
}
