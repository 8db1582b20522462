/*
 * Adds or removes collector objects on editor slots, keeping the field's collectors grid (1
 * present, 0 absent), the slot's Collector child and CreatorSlot.isExitPoint in step. DoAction
 * reads the current grid value so Toggle can invert it, then passes the wanted state to
 * SetCollector, which makes all the checks.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class CollectorAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public CollectorAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            Slot slotVal = slot.Slot;
            Field f = FieldAssistant.main.field;

            // Read here only to invert it for Toggle; SetCollector reads the grid again.
            bool collector = f.collectors[slotVal.x, slotVal.y] == 1;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    {
                        SetCollector(!collector, slot);
                        break;
                    }
                case CreatorActionType.Add:
                    {
                        SetCollector(true, slot);
                        break;
                    }
                case CreatorActionType.Remove:
                    {
                        SetCollector(false, slot);
                        break;
                    }
            }
        }

        public void SetCollector(bool value, CreatorSlot slot)
        {
            Slot slotVal = slot.Slot;
            Field f = FieldAssistant.main.field;

            // Missing, water or passable slots never change, whichever state is requested.
            if (!f.GetSlot(slotVal.x, slotVal.y) || f.GetWater(slotVal.x, slotVal.y) || slot.passable)
                return;

            bool hasCollector = f.collectors[slotVal.x, slotVal.y] == 1;
            if (value)
            {
                // Adding where a collector already exists returns early, so no second object is
                // spawned.
                if (hasCollector)
                    return;

                // A collector can only be placed when the slot at y - 1 is absent or is water; a
                // dry slot there blocks it.
                if (f.GetSlot(slotVal.x, slotVal.y - 1) && !f.GetWater(slotVal.x, slotVal.y - 1))
                    return;

                // The grid is written before the object is spawned and linked.
                f.collectors[slotVal.x, slotVal.y] = 1;

                GameObject obj = ContentAssistant.main.GetItem("Collector");
                obj.transform.position = slotVal.transform.position;
                obj.name = "Collector_" + slotVal.x + "x" + slotVal.y;
                obj.transform.parent = slotVal.transform;

                Collector con = obj.GetComponent<Collector>();

                con.slot = slotVal;

                // The slot is linked to the collector before Initialize runs.
                slotVal.SetCollector(con);
                con.Initialize();
            }
            else
            {
                if (!hasCollector)
                    return;

                // On removal the grid is cleared first, then the Collector found among the slot's
                // children is destroyed if there is one.
                f.collectors[slotVal.x, slotVal.y] = 0;

                Collector conv = slotVal.GetComponentInChildren<Collector>();
                if (conv)
                    GameObject.Destroy(conv.gameObject);
            }

            // Only reached when the state actually changed; every no-op path returns before this.
            slot.isExitPoint = value;
        }
    }
}
