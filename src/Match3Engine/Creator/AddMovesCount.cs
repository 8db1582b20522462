/*
 * Level-editor action that cycles the moves counter of a Cap in a slot, but only when the field
 * records the configured chip type there.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class AddMovesCount : BaseCreatorAction
    {
        public Constants.GsChipType chipType = Constants.GsChipType.Cap;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;

            int idChip = (int)chipType;
            // The field's chips grid is compared against the enum value after subtracting one.
            int idSlotChip = FieldAssistant.main.field.chips[slot.Slot.x, slot.Slot.y] - 1;
            if (idSlotChip == (int)chipType)
            {
                Cap currCap = slot.Slot.GetComponentInChildren<Cap>();
                if (currCap)
                {
                    // Increments the counter and wraps it to 1 once it would index past the
                    // sprites. With 3 sprites, 3 becomes 4, 4 - 1 = 3 is not below 3, so it resets
                    // to 1.
                    currCap.MovesCount += 1;
                    if (currCap.MovesCount - 1 < 0 || currCap.MovesCount - 1 >= currCap.sprites.Length)
                        currCap.MovesCount = 1;
                    currCap.Initialize();
                }
            }
        }
    }
}
