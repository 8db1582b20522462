/*
 * Level-editor action that toggles a 2x2 big toy anchored at the clicked slot, with chipType
 * stored as the toy's type. It uses the same placement test as the beehive: four existing slots,
 * no chip except a Collector, and no CreatorEmptyPoint. On success it records a BigToy in the
 * assistant's list and generates its parts. Otherwise a click on any part removes the toy through
 * RemoveBigToy.
 */
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;
using UnityEngine.Assertions;
using Match3Level;

public class ToggleBigToyAction : BaseCreatorAction
{
    public Match3Engine.Constants.ChipType chipType;
    public override void DoAction(CreatorSlot slot)
    {
        if (slot.Slot.GetBigToyPart() == null)
        {
            // Add BigToy
            bool canPlaceBigToy = true;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    Match3Engine.Slot LV = CreatorFieldAssistant.main.GetSlot(slot.Slot.x + i, slot.Slot.y + j);
                    if (LV)
                    {
                        Component these = LV.GetComponentInChildren(typeof(ChipBehaviour));
                        // Only a Collector may share a covered slot; any other chip behaviour
                        // rejects placement.
                        canPlaceBigToy &= these == null || these.GetType() == typeof(Collector);
                        these = LV.GetComponentInChildren(typeof(CreatorEmptyPoint));
                        canPlaceBigToy &= these == null;
                    }
                    // A slot missing from the field rejects placement, so toys near the right or
                    // bottom edge can fail.
                    canPlaceBigToy &= (LV != null);
                }
            }
            if (!canPlaceBigToy) return;
            BigToy BT = new BigToy() { x = slot.Slot.x, y = slot.Slot.y, type = (int)chipType };
            CreatorFieldAssistant.main.allBigToys.Add(BT);
            BigToyPart.GenerateFullBigToy(BT, CreatorFieldAssistant.main);
        }
        else
        {
            // Remove BigToy
            RemoveBigToy(slot.Slot.x, slot.Slot.y);
        }
    }



    /// <summary>
    /// Removes a big-toy part. At depth 0 it removes the record matching the origin part's slot,
    /// destroys this part and visits each connected part at depth 1. Those calls only clear and
    /// destroy their own part, which stops the recursion.
    /// </summary>
    public static void RemoveBigToy(int x, int y, int depth = 0)
    {
        Match3Engine.Slot originSlot = CreatorFieldAssistant.main.GetSlot(x, y);
        if (originSlot != null)
        {
            BigToyPart bp = originSlot.GetBigToyPart();
            Match3Engine.Slot originSlot1 = null;
            if (!bp) return;
            if (depth == 0)
            {
                // The origin part's parent slot supplies the coordinates under which the record
                // was stored.
                originSlot1 = bp.OriginBigToyPart.GetComponentInParent<Match3Engine.Slot>();
                CreatorFieldAssistant.main.allBigToys.RemoveAll(bigToy => bigToy.x == originSlot1.x && bigToy.y == originSlot1.y);
            }
            originSlot.SetBigToyPart(null);
            UnityEngine.Object.DestroyImmediate(bp.gameObject);
            if (depth > 0) return;
            // Connected parts destroyed earlier compare false and are skipped.
            foreach (BigToyPart part in bp.ConnectedParts)
            {
                if (!part) continue;
                Match3Engine.Slot S = part.chip.GetComponentInParent<CreatorSlot>().Slot;
                RemoveBigToy(S.x, S.y, 1);
            }
        }
    }
}
