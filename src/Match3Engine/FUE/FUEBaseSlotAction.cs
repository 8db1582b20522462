/*
 * Base for steps tied to board cells. InitSlots turns the grid coordinates in FUESlotStepData into
 * live slots wrapped in SceneSlot. Subclasses then read the centre and neighbour positions and
 * toggle colliders on the allowed slots.
 */
using Assets.Scripts.Cutscene;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;

namespace Match3Engine.FUE
{
    public abstract class FUEBaseSlotAction : FUEAction
    {
        [SerializeField]
        protected FUESlotStepData data;
        protected SceneSlot centerSlot;
        protected SceneSlot nearSlot;
        protected List<SceneSlot> availSlots;

        protected virtual Slot FindSlot(Vector2 position)
        {
            // Grid coordinates are compared exactly against the slot's x and y, and the result is
            // null when no slot matches.
            return FieldAssistant.main.allSlots.Find(slot => slot.x == position.x && slot.y == position.y);
        }

        protected virtual void InitSlots()
        {
            Debug.Log("data.centerSlot: " + data.centerSlot);
            Slot slot1 = FindSlot(data.centerSlot);
            Slot slot2 = FindSlot(data.nearSlot);
            // Centre and near are wrapped even when not found, and a wrapper with no slot reports
            // zero positions and no collider.
            centerSlot = new SceneSlot(slot1);
            nearSlot = new SceneSlot(slot2);
            availSlots = new List<SceneSlot>();

            for (int i = 0; i < data.availSlots.Count; i++)
            {
                Slot slot = FindSlot(data.availSlots[i]);
                // Coordinates with no matching slot are left out, so availSlots can be shorter
                // than the data list.
                if (slot)
                {
                    SceneSlot sceneSlot = new SceneSlot(slot);
                    availSlots.Add(sceneSlot);
                }
            }
        }

        protected virtual void SetAvailColliders(bool state)
        {
            // Stays null until InitSlots has run.
            if (availSlots == null)
                return;
            for (int i = 0; i < availSlots.Count; i++)
                availSlots[i].Collider.enabled = state;
        }

        protected virtual Vector3 GetCenterOfSwap()
        {
            // Midpoint of the two slots, e.g. (0,0,0) and (1,0,0) give (0.5,0,0).
            return (centerSlot.SlotPosition + nearSlot.SlotPosition) * .5f;
        }

        protected virtual Vector3 GetArrowRotation()
        {
            // Returns 90 degrees when either slot is missing or the slots sit in different rows,
            // and 0 degrees when they share a row.
            if (!centerSlot.Slot || !nearSlot.Slot)
                return new Vector3(0, 0, 90);
            else
                return centerSlot.Slot.y != nearSlot.Slot.y ? new Vector3(0, 0, 90) : new Vector3(0, 0, 0); 
        }
    }

    [System.Serializable]
    public class FUESlotStepData : FUEWithAdditionalItemsStepData
    {
        public Vector2 centerSlot;
        public Vector2 nearSlot;
        public List<Vector2> availSlots;
    }
}
