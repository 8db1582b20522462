/*
 * Level-editor action that toggles a 2x2 beehive anchored at the clicked slot, covering x..x+1 and
 * y..y+1. Placement needs all four slots to exist, each with no chip other than a Collector and no
 * CreatorEmptyPoint. A Beehive record is then added to the assistant's list and its parts are
 * generated. Clicking any existing part removes the whole beehive through RemoveBeehive.
 */
using UnityEngine;
using Match3Engine;
using Match3Level;
using Match3Engine.Creator;
using System;

public class ToggleBeehiveAction : BaseCreatorAction
{
    public override void DoAction(CreatorSlot slot)
    {
        if (slot.Slot.GetBeehivePart() == null)
        {
            // Add Beehive
            bool canPlaceBeehive = true;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    Match3Engine.Slot LV = CreatorFieldAssistant.main.GetSlot(slot.Slot.x + i, slot.Slot.y + j);
                    if (LV)
                    {
                        Component these = LV.GetComponentInChildren(typeof(ChipBehaviour));
                        // Any chip behaviour other than a Collector blocks placement.
                        canPlaceBeehive &= these == null || these.GetType() == typeof(Collector);
                        these = LV.GetComponentInChildren(typeof(CreatorEmptyPoint));
                        canPlaceBeehive &= these == null;
                    }
                    // A missing slot, for example past the field edge, also blocks placement.
                    canPlaceBeehive &= (LV != null);
                }
            }
            if (!canPlaceBeehive) return;
            Beehive BH = new Beehive() { x = slot.Slot.x, y = slot.Slot.y };
            CreatorFieldAssistant.main.allBeehives.Add(BH);
            BeehivePart.GenerateFullBeehive(BH, CreatorFieldAssistant.main);
        }
        else
        {
            // Remove beehive
            RemoveBeehive(slot.Slot.x, slot.Slot.y);
        }
    }


    void AddBeehive(int x, int y)
    {
    }
    /// <summary>
    /// Removes the beehive part in a slot. At depth 0 it drops the record keyed by the origin
    /// part's slot, destroys this part and recurses once into each connected part. At depth 1 it
    /// destroys only that part, so the recursion does not walk back.
    /// </summary>
    public static void RemoveBeehive(int x, int y, int depth = 0)
    {
        Match3Engine.Slot originSlot = CreatorFieldAssistant.main.GetSlot(x, y);
        if (originSlot != null)
        {
            BeehivePart bp = originSlot.GetBeehivePart();
            Match3Engine.Slot originSlot1 = null;
            if (!bp) return;
            if (depth == 0)
            {
                // The record is keyed by the origin's coordinates, so clicking any part finds it.
                originSlot1 = bp.OriginBeehivePart.GetComponentInParent<Match3Engine.Slot>();
                CreatorFieldAssistant.main.allBeehives.RemoveAll(beehive => beehive.x == originSlot1.x && beehive.y == originSlot1.y);
            }
            originSlot.SetBeehivePart(null);
            UnityEngine.Object.DestroyImmediate(bp.gameObject);
            if (depth > 0) return;
            // ConnectedParts is read from the destroyed part's object. Parts that are already
            // destroyed test false and are skipped.
            foreach (BeehivePart part in bp.ConnectedParts)
            {
                if (!part) continue;
                // A connected part's slot is found through the CreatorSlot above its chip.
                Match3Engine.Slot S = part.chip.GetComponentInParent<CreatorSlot>().Slot;
                RemoveBeehive(S.x, S.y, 1);
            }
        }
    }
}
