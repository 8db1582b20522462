/*
 * Implements a honey layer that covers one slot and the chip inside it. Initialize marks the
 * field's honey grid, stops gravity in the slot, locks it and hides the chip underneath.
 * Explosions, nearby matches and boosters all reach NearCrushFunction, which lowers the lock power
 * with each hit. When the lock power is already 0, the honey clears the slot, reports collection
 * and despawns. Update watches the session change counter and schedules border refreshes at a
 * limited rate.
 */
using System;
using UnityEngine;

namespace Match3Engine
{
    public class Honey : Immovable
    {
        public SpriteRenderer Sr;
        public Slot slot;

        public Sprite[] sprites;
        public Sprite[] lockSprites;

        protected int LockPower;
        /// <summary>
        /// eventCountBorn is stored alongside LockPower and shared with subclasses.
        /// </summary>
        protected int eventCountBorn;

        private SpriteRenderer topSr;

        /// <summary>
        /// Holds the last SessionAssistant.changes value seen; a different value means the board
        /// changed since the last check.
        /// </summary>
        private int _prevChangesId;

        public GameObject tBorder, bBorder, lBorder, rBorder;
        private bool _updateBorders;
        private float _nextUpdateTime;

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();
        }

        void OnDestroy()
        {
            FieldAssistant.main.allOccupant.Remove(this);
        }

        public override Chip GetChip()
        {
            // The honey has no chip of its own, so it reports the chip of the slot it covers.
            return slot.GetChip();
        }

        public override void Initialize()
        {
            // Marking the grid cell as 1 and turning off gravity and the slot lock keep chips from
            // falling into or out of the covered slot.
            FieldAssistant.main.@field.honey[slot.x, slot.y] = 1;
            slot.gravity = false;
            slot.locked = true;
            slot.SetHoney(this);

            if (slot.GetChip()) slot.GetChip().HideChip();

            if (sprites.Length > 0) Sr.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
            
            // Runs the stored power through the clamp, so a negative value starts as 0.
            SetLockPower(LockPower);

            transform.localScale = Vector3.one;

            // Every honey in the occupant list refreshes, so neighbours see this cell as covered
            // too.
            foreach (Honey honey in FieldAssistant.main.allOccupant)
                honey.UpdateBorders();
            
            Utils.FixChipPositionZ(chipView, chipView);
        }

        void Update()
        {
            if (_prevChangesId != SessionAssistant.Instance.changes)
            {
                _prevChangesId = SessionAssistant.Instance.changes;
                _updateBorders = true;
            }

            // Refreshes run at most once per 0.2s; a change seen during the wait keeps
            // _updateBorders set, so it is handled in a later frame.
            if (_updateBorders && Time.time > _nextUpdateTime)
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                InvokeHelper.Invoke(UpdateBorders, 0.1f);
            }
        }

        public int GetLockPower()
        {
            return LockPower;
        }

        public void SetLockPower(int power)
        {
            LockPower = Mathf.Max(0, power);
        }

        /// <summary>
        /// All three entry points return true after a single NearCrushFunction call, so each
        /// explosion, nearby match or booster counts as exactly one hit.
        /// </summary>
        public bool ProcessExplodeIn()
        {
            NearCrushFunction();

            return true;
        }
        
        public bool ProcessMatchNear(Chip near)
        {
            NearCrushFunction();

            return true;
        }

        public bool ProcessBooster(BoosterType booster)
        {
            return ProcessExplodeIn();
        }

        private void NearCrushFunction()
        {
            // The check comes before any decrement, so honey with lock power 2 goes to 1, then 0,
            // and clears on the third hit.
            if (LockPower <= 0)
            {
                PoolManager.Instance.HoneyCrushEffect_Pool.GetObject()
                    .Spawn(null, transform.position);

                // This undoes everything Initialize set on the slot, so gravity can refill it.
                slot.gravity = true;
                slot.locked = false;
                FieldAssistant.main.@field.honey[this.slot.x, this.slot.y] = 0;
                slot.SetHoney(null);

                FieldAssistant.main.@field.honey[this.slot.x, this.slot.y] = 0;

                var cLogic = SessionAssistant.logic;
                var crushData = new CollectItemData
                {
                    id = OccupantContainer.OccupantType.Honey,
                    item = transform,
                    bornPos = transform.position,
                    prefabName = "FlyHoney",
                    canFlyChip = false
                };
                if (cLogic.Collect(crushData))
                {
                    AudioAssistant.Shot("GroundCrush", 0.5f);
                }
                else
                {
                    AudioAssistant.Shot("GroundCrush", 0.5f);
                }

                Despawn();
            }
            else
            {
                SetLockPower(LockPower - 1);

                // A Lock component under the slot is notified on every hit that does not clear the
                // honey.
                var lock_obj = slot.GetComponentInChildren<Lock>();
                if (lock_obj != null)
                {
                    lock_obj.ProcessHoneyDestroy();
                }
            }
        }

        public void UpdateBorders()
        {
        }


        public override void OnPoolEnter()
        {
            FieldAssistant.main.allOccupant.Remove(this);
        }

        public override void OnPoolExit()
        {
            FieldAssistant.main.allOccupant.Add(this);
        }
    }
}
