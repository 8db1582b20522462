/*
 * Level-editor action that places, removes or toggles one configured chip type on a slot. Missing
 * or passable slots are ignored. Any other chip already in the slot is removed first, so adding
 * replaces rather than stacks. The configured chipAddingArgs are passed to AddChip, and
 * TimerBombArgsSetter writes its timer value into them.
 */
using UnityEngine;
using UnityEngine.Assertions.Must;

namespace Match3Engine.Creator
{
    public class AddChipAction : BaseCreatorAction
    {
        public Constants.ChipType chipType = Constants.ChipType.Nut;//nut для инициализации — стартовое значение
        /// <summary>
        /// Extra creation arguments forwarded to every AddChip call; TimerBombArgsSetter overwrites
        /// TimerBombMovesCount here whenever its input field changes.
        /// </summary>
        public SChipAddingArgs chipAddingArgs;
        public CreatorActionType creatorActionType;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable)
            {
                return;
            }

            bool removeCapsule = false;
            bool removeCapsuleBoss = false;

            CreatorFieldAssistant.main.Ischanged = true;

            int chipID = (int)chipType;
            // A color of -1 means the slot holds no chip. A different chip is removed here, so
            // afterwards the slot holds either nothing or this same chip type.
            if (slot.color != -1 && slot.color != chipID)
                slot.RemoveChip(slot.color);
            // The capsule family (Capsule, Cap_1, Cap_2, Cap_3) sets the boss flag that the
            // two-argument RemoveChip receives in the Toggle branch; removeCapsule stays false.
            if (chipID == (int)Constants.ChipType.Cap_1 || chipID == (int)Constants.ChipType.Capsule || chipID == (int)Constants.ChipType.Cap_2 || chipID == (int)Constants.ChipType.Cap_3)
                removeCapsuleBoss = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Remove:
                    slot.RemoveChip(chipID);
                    break;
                case CreatorActionType.Add:
                    slot.AddChip(chipID, chipAddingArgs);
                    break;
                case CreatorActionType.Toggle:

                    // Toggle removes the chip when it already matches; otherwise it clears the
                    // slot and adds the configured chip with its arguments.
                    if (slot.color == chipID)
                        slot.RemoveChip(removeCapsule, removeCapsuleBoss);
                    else
                    {
                        slot.RemoveChip(removeCapsule, removeCapsuleBoss);
                        slot.AddChip(chipID, chipAddingArgs);
                    }

                    break;
            }
        }
    }
}
