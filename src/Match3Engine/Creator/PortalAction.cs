/*
 * Toggles portal markers on editor slots, cycling the field's portals grid value through 0, 1 and
 * -1. Only the Toggle action does anything beyond marking the level changed; Add and Remove match
 * no case. SetPortal writes the grid first and then spawns a "Portal" item parented to the slot,
 * so the portal's id is copied from the value just written.
 */
using UnityEngine;
using DG.Tweening;

namespace Match3Engine.Creator
{
    public class PortalAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public PortalAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;

            // The value before the change is passed on, so SetPortal knows whether the old portal
            // was positive or negative.
            int hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];

            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    {
                        if (ResourceManager.GetGeneralSettings().DebugMode2)
                            Debug.Log("Toogle action, hasPortal " + hasPortal + " ");

                        // A zero cell gets a new portal; any non-zero value takes the removal
                        // branch.
                        SetPortal(hasPortal == 0, slot, hasPortal);
                        break;
                    }
            }
        }

        public void SetPortal(bool value, CreatorSlot slot, int hasPortal)
        {

            Slot slotVal = slot.Slot;
            Field f = FieldAssistant.main.field;

            if (value)
            {
                // A new portal always starts at id 1; PortalConnections renumbers it when pairing.
                f.portals[slot.Slot.x, slot.Slot.y] = 1;

                GameObject obj = ContentAssistant.main.GetItem("Portal");
                obj.name = "Portal_" + slotVal.x + "x" + slotVal.y;
                obj.transform.position = slotVal.transform.position;
                obj.transform.SetParent(slotVal.transform);

                Portal p = obj.GetComponent<Portal>();

                slotVal.SetPortal(p);

                p.slot = slotVal;

                p.id = f.portals[slotVal.x, slotVal.y];
                p.Initialize();
            }
            else
            {
                // The old portal child is destroyed before any replacement is spawned.
                Portal p = slotVal.GetComponentInChildren<Portal>();
                if (p)
                    GameObject.Destroy(p.gameObject);

                // Worked cycle: 0 becomes 1, any positive value (1, or 3 after pairing) becomes a
                // new portal with id -1, and a negative value becomes 0 with no object, so three
                // toggles go 0, 1, -1, 0.
                if (hasPortal > 0)
                {
                    f.portals[slot.Slot.x, slot.Slot.y] = -1;

                    GameObject obj = ContentAssistant.main.GetItem("Portal");
                    obj.name = "Portal_" + slotVal.x + "x" + slotVal.y;
                    obj.transform.position = slotVal.transform.position;
                    obj.transform.SetParent(slotVal.transform);

                    Portal p2 = obj.GetComponent<Portal>();

                    slotVal.SetPortal(p2);

                    p2.slot = slotVal;

                    // Read back from the grid, so the object's id is -1 here.
                    p2.id = f.portals[slotVal.x, slotVal.y];
                    p2.Initialize();
                }
                else
                    f.portals[slot.Slot.x, slot.Slot.y] = 0;
            }
        }
    }
}
