using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Drops the block level in the grid and destroys the block object; empty or blockless slots
    /// are left alone.
    /// </summary>
    public class RemoveBlockAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
            Field field = FieldAssistant.main.field;
            int x = slot.Slot.x, y = slot.Slot.y;
            if (!field.slots[x, y])
                return;
            if (field.blocks[x, y] == 0)
                return;

            field.blocks[x, y] = 0;

            Block b = slot.GetComponentInChildren<Block>();
			// DestroyImmediate takes the block out at once, so the scene matches the grid straight
			// away.
			if (b)
				Object.DestroyImmediate(b.gameObject);
        }
    }
}
