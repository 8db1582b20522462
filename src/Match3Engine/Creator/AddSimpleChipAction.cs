/*
 * Level-editor action for plain colored chips. It ignores missing or passable slots and marks the
 * level changed. The RandomColor type goes through AddRandomChip. Any other type first removes a
 * chip of a different color and then adds, removes or toggles the configured chip.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddSimpleChipAction : BaseCreatorAction
    {
        public Constants.SimpleChipType chipType;
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable)
                return;
			CreatorFieldAssistant.main.Ischanged = true;

			// RandomColor returns before the step that removes a differing chip, so AddRandomChip
			// handles clearing on its own.
			if (chipType == Constants.SimpleChipType.RandomColor)
			{
				AddRandomChip(slot);
				return;
			}

            int chipID = (int)chipType;

            // A color of -1 means the slot is empty. Any other color that differs from the target
            // is removed, so Add replaces the existing chip.
            if (slot.color != -1 && slot.color != chipID)
                slot.RemoveChip(slot.color);




            switch (creatorActionType)
            {
                case CreatorActionType.Remove:
                    slot.RemoveChip(chipID);
                    break;
                case CreatorActionType.Add:
                    slot.AddChip(chipID);
                    break;
                case CreatorActionType.Toggle:
                    // Toggle clears the slot when it already holds this chip; otherwise it clears
                    // the slot and adds the chip.
                    if (slot.color == chipID)
                        slot.RemoveChip(false,false);
                    else
                    {
                        slot.RemoveChip(false,false);
                        slot.AddChip(chipID);
                    }
                    break;
            }
        }

		/// <summary>
		/// Handles the RandomColor chip type. Its Toggle also checks that the slot really holds a
		/// chip, read before any removal, so a matching color alone does not cause removal.
		/// </summary>
		public void AddRandomChip(CreatorSlot slot)
		{
            bool slotOccupied = slot.Slot.GetChip() != null;
            int chipID = (int)chipType;
            switch (creatorActionType)
            {
                case CreatorActionType.Remove:
                    slot.RemoveChip(chipID);
                    break;
                case CreatorActionType.Add:
                    slot.AddChip(chipID);
                    break;
                case CreatorActionType.Toggle:
                    // Removal happens only when the color matches and a chip is present. In every
                    // other case the slot is cleared and the random chip is added again.
                    if (slot.color == chipID && slotOccupied == true)
                        slot.RemoveChip(false, false);
                    else
                    {
                        slot.RemoveChip(false, false);
                        slot.AddChip(chipID);
                    }
                    break;
            }
        }
    }
}
