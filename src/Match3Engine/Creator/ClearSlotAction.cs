/*
 * Level-editor action that empties a slot. It resets any Cap counter and tears down multi-slot
 * beehives and big toys through their static removers, so parts in neighboring slots go too. It
 * then removes the hidden object, destroys every child except "shadow", clears the creator slot,
 * and erases the field data at those coordinates.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class ClearSlotAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            Slot baseSlot = slot.Slot;

            Cap cap = baseSlot.GetComponentInChildren<Cap>();
            if (cap)
                cap.MovesCount = 0;
            int SlotX = baseSlot.x, SlotY = baseSlot.y;
            ToggleBeehiveAction.RemoveBeehive(SlotX, SlotY);
            ToggleBigToyAction.RemoveBigToy(SlotX, SlotY);

            slot.RemoveHiddenObject();

            // The child named "shadow" is kept. Object.Destroy takes effect at the end of the
            // frame, not immediately.
            foreach (Transform t in slot.Slot.transform)
                if (t.name != "shadow")
                    Object.Destroy(t.gameObject);

            slot.ClearSlot();

            FieldAssistant.main.field.ClearField(SlotX, SlotY);
        }
    }
}
