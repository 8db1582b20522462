/*
 * Level-editor action that places a Block or a Stone, chosen by isStone. On a slot with block
 * level 0 it clears the chip and adds the block. On an occupied slot it levels up a block of the
 * same kind, or replaces a block of the other kind.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class BlockAction : BaseCreatorAction
    {
        public bool isStone = false;
        public int level = 1;

        public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable || slot.hasTransporter)
                return;
			CreatorFieldAssistant.main.Ischanged = true;
            Field field = FieldAssistant.main.field;
            int x = slot.Slot.x, y = slot.Slot.y;
            int currentLevel = field.blocks[x, y];
            string objName = isStone ? "Stone" : "Block";
			if (currentLevel == 0)
			{
                slot.RemoveChip(true, false); //clear chip on this slot
				slot.AddBlock(objName);
			}
			else
            {
                Block b = slot.GetComponentInChildren<Block>();
                // Stone derives from Block, so the lookup finds either kind. Plain Block with
                // isStone false gives true ^ false, which is the same kind. Stone with isStone
                // true gives false ^ true, also the same kind. A plain Block with isStone true
                // gives true ^ true, so the block is replaced.
                bool sameType = b.GetType() == typeof(Block) ^ isStone;
                // if same type block
                if (sameType)
				{
					slot.LevelUpBlock(b);
					return;
				}
                // clear crush
				slot.RemoveChip(true, false);
				slot.AddBlock(objName);
            }
        }
    }
}
