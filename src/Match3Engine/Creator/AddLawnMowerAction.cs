/*
 * Level-editor action that toggles a lawnmower on a slot. It reads any existing lawnmower, always
 * clears the whole slot, and creates a fresh lawnmower only when none was there, so a second click
 * removes it.
 */
using UnityEngine;
using Match3Engine;

namespace Match3Engine.Creator
{
    public class AddLawnmowerAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist)
                return;

            CreatorFieldAssistant.main.Ischanged = true;

            // The block is read before ClearSlotAction runs, because clearing destroys the slot's
            // children and resets its field data.
            Lawnmower lm = slot.Slot.GetBlock() as Lawnmower;

            ClearSlotAction clearSlotAction = new ClearSlotAction();
            clearSlotAction.DoAction(slot);

            bool needCreate = !lm;
            if (needCreate)
                CreateLawnmower(slot);
        }

        void CreateLawnmower(CreatorSlot slot)
        {
            GameObject go = ContentAssistant.main.GetItem("Lawnmower");
            go.transform.position = slot.Slot.transform.position;
            go.transform.parent = slot.Slot.transform;
            go.name = "Lawnmower";

            Lawnmower lm = go.GetComponent<Lawnmower>();
            // The new lawnmower gets fixed settings. Its color is then copied into the creator
            // slot so both report the same value.
            lm.color = 29;
            lm.targetColor = 0;
            lm.activateCount = 5;
            lm.speed = 6.0f;
            lm.direction = Lawnmower.MoveDirection.Down;
            lm.slot = slot.Slot;
            lm.Initialize();

            slot.Slot.SetBlock(lm);
            slot.color = lm.color;

            int x = slot.Slot.x, y = slot.Slot.y;

            // Writes the lawnmower's level into the field's block grid so the level data matches
            // the spawned object.
            FieldAssistant.main.field.blocks[x, y] = lm.level;
        }
    }
}
