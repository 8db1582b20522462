/*
 * Applies per-slot gravity. Every frame, while the session allows gravity, it moves this slot's
 * chip down into the first free slot below, skipping passable slots. A big toy is instead moved
 * down as one 2 by 2 block. A slot below accepts a chip only if it has gravity, no pending
 * incoming chip (waitChip) and no chip.
 */
using UnityEngine;

namespace Match3Engine {
    public class SlotGravity : MonoBehaviour {
        public Slot slot;
        public SlotForChip slotForChip;
        public Chip chip;
        public bool shadow;

        private void Awake() {
            slot = GetComponent<Slot>();
            slotForChip = GetComponent<SlotForChip>();
            FieldAssistant.main.allSlotGravities.Add(this);
        }

        private void OnDestroy() {
            FieldAssistant.main.allSlotGravities.Remove(this);
        }

        private void Start() {
        }

        public static void Reshading() {
        }

        private void Update() {
            GravityReaction();
        }

        private void GravityReaction() {
            if (!SessionAssistant.Instance.CanIGravity()) {
                return;
            }
            
            chip = slotForChip.GetChip();

            if (chip && slot.GetBigToyPart()) {
                GravityBigChip();

                return;
            }

            if (!chip || chip.lockGravity || slot.locked) {
                return;
                
            }

            var bottomSlot = slot.bottomSlot;

            if (bottomSlot && bottomSlot.gravity && bottomSlot.waitChip <= 0 && !bottomSlot.GetChip()) {
                // A passable slot never keeps the chip; MoveBottom looks past it, and if nothing
                // below accepts the chip, it stays here this frame.
                if (bottomSlot.passable) {
                    if (MoveBottom(bottomSlot.bottomSlot)) {
                        return;
                    }
                } else {
                    // Before the direct drop, the art is snapped back onto the chip and offset
                    // along Vector3.back by 0.01 times the sum of its former world x and y, so a
                    // chip at (2, 3) is offset by 0.05.
                    var pos = chip.artRoot.transform.position;
                    chip.artRoot.transform.localPosition = Vector2.zero;
                    chip.artRoot.transform.position += Vector3.back * 0.01f * pos.y + Vector3.back * 0.01f * pos.x;
                    bottomSlot.SetChip(chip);
                    GravityReaction();

                    return;
                }
            }
        }

        /// <summary>
        /// Recurses down through passable slots and places the chip in the first accepting
        /// non-passable slot; it returns false at the first slot that does not accept.
        /// </summary>
        private bool MoveBottom(Slot bottomSlot) {
            if (bottomSlot && bottomSlot.gravity && bottomSlot.waitChip <= 0 && !bottomSlot.GetChip()) {
                if (bottomSlot.passable) {
                    return MoveBottom(bottomSlot.bottomSlot);
                }

                bottomSlot.SetChip(chip);
                GravityReaction();

                return true;
            }

            return false;
        }

        /// <summary>
        /// Finds how far the block whose origin part is at (x, y) can fall. Each step down checks
        /// both columns one row lower and stops at a filled cell. A step is recorded as pasCount
        /// once it lies at least size rows below the last row holding a passable slot. With rows
        /// y-1 and y-2 free and y-3 filled, pasCount ends as 2; a passable slot in row y-1 means
        /// the drop must be at least 3.
        /// </summary>
        private void GravityBigChip() {
            ChipBehaviour originBigToyPart = null;
            var size = 2;

            if (slot.GetBigToyPart()) {
                originBigToyPart = slot.GetBigToyPart().OriginBigToyPart;
                size = 2;
            }

            var x = originBigToyPart.GetChip().parentSlot.slot.x;
            var y = originBigToyPart.GetChip().parentSlot.slot.y;
            var pasCount = 0;
            var downMove = 0;
            var startY = -size;
            var walk = true;

            do {
                downMove++;

                for (var i = 0; i < size; i++) {
                    if (isFilled(x, y, i, downMove)) {
                        walk = false;

                        break;
                    }

                    if (FieldAssistant.main.GetSlot(x + i, y - downMove).passable) {
                        startY = downMove;
                    }
                }

                if (walk && downMove - startY >= size) {
                    pasCount = downMove;
                }
            } while (walk);

            if (pasCount > 0) {
                // Rows are copied bottom first, so with pasCount 1, row y moves down before row
                // y+1 overwrites it.
                for (var xx = 0; xx < size; xx++) {
                    for (var yy = 0; yy < size; yy++) {
                        var slotUp = FieldAssistant.main.GetSlot(x + xx, y + yy - pasCount);
                        var slot = FieldAssistant.main.GetSlot(x + xx, y + yy);

                        slotUp.SetChip(slot.GetChip());

                        if (slot.GetBigToyPart()) {
                            slotUp.SetBigToyPart(slot.GetBigToyPart());
                            slot.SetBigToyPart(null);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Rows below 0, missing slots, slots without gravity and occupied slots all count as
        /// filled.
        /// </summary>
        private bool isFilled(int x, int y, int deltaX, int deltaY) {
            if (y - deltaY < 0) {
                return true;
            }

            var slot = FieldAssistant.main.GetSlot(x + deltaX, y - deltaY);

            if (slot && slot.gravity && !slot.GetChip()) {
                return false;
            }

            return true;
        }
    }
}
