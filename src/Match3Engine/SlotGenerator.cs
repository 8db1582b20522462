/*
 * A per-slot spawner that runs each frame and creates a chip above its slot when gravity is
 * allowed and the slot has no chip, block, honey or pending chip. Generators are listed in
 * FieldAssistant.main.allSlotGenerators while they are alive. A static handler added through
 * GenerationHandler replaces generation entirely; without one, a random chip is created and
 * OnChipGenerated is raised. _index counts spawns in a row to stack their start heights. It
 * returns to 0 when GetCountCreatingChip finds no qualifying slot.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Match3Engine;
using Match3Level;
using UnityEngine;
using UnityEngine.Events;

using Chip = Match3Engine.Chip;

namespace Match3Engine
{
    public class SlotGenerator : MonoBehaviour
    {
        public static System.Action<SlotGenerator> OnChipGenerated;

        public static event System.Action<SlotGenerator> GenerationHandler
        {
            add { generationHandler += value; }
            remove { generationHandler -= value; }
        }

        [System.Diagnostics.DebuggerBrowsableAttribute(System.Diagnostics.DebuggerBrowsableState.Never)]
        private static System.Action<SlotGenerator> generationHandler;

        public Slot slot;

        public SlotForChip slotForChip;

        public SlotGravity SlotGravity;

        public int _index;

        private float lastTime = -10f;

        private float delay = 0.09f;

        private void Awake()
        {
            _index = 0;
            slot = GetComponent<Slot>();
            slotForChip = GetComponent<SlotForChip>();
            SlotGravity = GetComponent<SlotGravity>();

            FieldAssistant.main.allSlotGenerators.Add(this);
        }

        private int GetCountCreatingChip()
        {
            // Counts the slots in this generator's column that have no chip, are not passable,
            // hold no block, are not empty slots, and pass isBlock.
            List<KeyValuePair<Vector2, Slot>> slots = FieldAssistant.main.slots.ToList();

            List<KeyValuePair<Vector2, Slot>> columns = slots.FindAll(x =>
                    x.Value.x == slot.x
                    && x.Value.GetChip() == null
                    && !x.Value.passable
                    && x.Value._block == null 
                    && !x.Value.emtySlot);

            int countBlocks = columns.FindAll(x => isBlock(x.Value)).Count;

            return countBlocks;
        }

        private bool isBlock(Slot s)
        {
            List<KeyValuePair<Vector2, Slot>> slots = FieldAssistant.main.slots.ToList();

            List<KeyValuePair<Vector2, Slot>> columns = slots.FindAll(x =>x.Value.x == s.x);

            // The loop starts at index s.y and runs to the column list's count, checking only
            // entries whose y is above s.y. Any such entry with a beehive part or block, no top
            // slot, or a top slot holding a block or beehive part makes the result false.
            for (int i = s.y; i < columns.Count; i++)
            {
                if(columns[i].Value.y > s.y)
                if (columns[i].Value._beehivePart == null && columns[i].Value._block == null && columns[i].Value.topSlot && columns[i].Value.topSlot._block == null && columns[i].Value.topSlot._beehivePart == null)
                {
                        continue;
                }
                else
                {
                    return false;
                }                
            }
            return true;
        }


        private void OnDestroy()
        {
            FieldAssistant.main.allSlotGenerators.Remove(this);
        }

        private void Update()
        {
            
            // This reset runs before every early return, so _index can drop to 0 even on frames
            // that spawn nothing.
            if (GetCountCreatingChip() == 0)
            {
                _index = 0;
            }

            if (!SessionAssistant.Instance.CanIGravity2())
            {
                return;
            }

            if (slotForChip.GetChip()!=null)
            {
                return;
            }

            if (slot.GetBlock() != null || slot.GetHoney() != null || slot.waitChip > 0)
            {
                return;
            }

            if (slotForChip.GetChip() != null || slot.waitChip>0)
            {
                return;
            }
            // _index rises by one per spawn, so the third chip in a row starts at height 4 + 1.2 *
            // 3 = 7.6.
            _index++;
            
            if (generationHandler != null)
            {
                generationHandler.Invoke(this);
                // With a handler attached, no random chip is made and OnChipGenerated is not
                // raised.
                return;
            }

            FieldAssistant.main.GetNewRandomChip(slot.x, slot.y, new Vector3(transform.position.x, 4 + 1.2f * _index, 0));

            if (OnChipGenerated != null)
            {
                OnChipGenerated(this);
            }
            
        }

        public static void ResetEvents()
        {
            // Removes every GenerationHandler subscriber at once and leaves OnChipGenerated
            // untouched.
            generationHandler = null;
        }
    }
}
