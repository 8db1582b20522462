/*
 * Runs a lockable ground tile: its Chip is made unswappable, unmatchable and unreplaceable, lock
 * and jewel sprites are layered above the base sprite, and the border tile is recomputed when the
 * board changes. Destroy requests arrive through the chip's DestroyChipAction. While LockPower is
 * above zero, each request removes one lock level. After that, the tile either hands a coin to the
 * session logic or plays its crush sequence and destroys itself.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine {
    public class Ground : ChipBehaviour {
        public Sprite[] locksSprites;
        public Sprite[] jewelsSprites;
        public Sprite[] sprites;

        public int LockPower;
        public int Jewels;

        private BorderedTile tile;
        private SpriteRenderer sr;
        private SpriteRenderer midSr;
        private SpriteRenderer topSr;
        private Chip chip;

        private int _prevChangesId;
        private bool _updateBorders;
        private float _nextUpdateTime;

        private void Awake() {
            chip = GetComponent<Chip>();
            chip.friable = true;
            chip.lockSwap = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            FieldAssistant.main.CacheItem(this);

            sr = GetComponent<SpriteRenderer>();
            tile = GetComponent<BorderedTile>();

            // Routes each destroy request on the chip into DestroyChipFunction.
            chip.DestroyChipAction += () => { StartCoroutine(DestroyChipFunction()); };
        }

        private void OnDestroy() {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        /// <summary>
        /// Border updates are throttled: a change in the session's changes counter only raises a
        /// flag, and the flag is served at most once per 0.2 seconds by a DetectBorders call
        /// delayed 0.1 seconds, so a burst of changes gives one border pass.
        /// </summary>
        private void Update() {
            if (_prevChangesId != SessionAssistant.Instance.changes) {
                _prevChangesId = SessionAssistant.Instance.changes;
                _updateBorders = true;
            }

            if (_updateBorders && Time.time > _nextUpdateTime) {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                InvokeHelper.Invoke(DetectBorders, 0.1f);
            }
        }

        public void Initialize() {
            if (chip.id < sprites.Length) {
                sr.sprite = sprites[chip.id];
            }

            SetLockPower(LockPower);
            DetectBorders();
        }

        public override Chip GetChip() {
            return chip;
        }

        /// <summary>
        /// Negative powers clamp to 0. A power of 3 shows locksSprites[2], so the array needs at
        /// least LockPower entries. The lock layer sits at sorting order +4, above the jewel layer
        /// at +3.
        /// </summary>
        public void SetLockPower(int power) {
            LockPower = Mathf.Max(0, power);

            if (LockPower > 0) {
                if (topSr == null) {
                    topSr = Utils.CreateChildSprite(transform, "TopSr", sr.sortingOrder + 4);
                }

                topSr.sprite = locksSprites[LockPower - 1];
            } else if (topSr) {
                Destroy(topSr);
            }
        }

        public void SetJewels(int count) {
            Jewels = Mathf.Max(0, count);

            if (Jewels > 0) {
                if (midSr == null) {
                    midSr = Utils.CreateChildSprite(transform, "MidSr", sr.sortingOrder + 3);
                }

                midSr.sprite = jewelsSprites[Jewels - 1];
            } else if (midSr) {
                Destroy(midSr);
            }
        }

        /// <summary>
        /// With no lock left, any jewels are first offered as a GroundCoin; if Collect accepts
        /// them, the tile is removed at once without the crush sequence.
        /// </summary>
        private IEnumerator DestroyChipFunction() {
            if (LockPower <= 0) {
                matching = true;

                if (Jewels > 0) {
                    var logic = SessionAssistant.logic;

                    var data = new CollectItemData {
                        id = chip.id,
                        item = transform,
                        bornPos = transform.position,
                        prefabName = "GroundCoin",
                        upScale = 0.7f,
                        concreteSpriteRenderer = concreteSpriteRenderer
                    };

                    if (logic.Collect(data)) {
                        matching = false;
                        chip.ParentRemove();
                        Destroy(gameObject);

                        yield break;
                    }
                }

                AudioAssistant.Shot("ChipCrush", 0.5f);
                yield return StartCoroutine(DestroyChipNowRoutine());
            } else {
                if (LockPower > 0) {
                    SetLockPower(LockPower - 1);
                }

                chip.destroing = false;
                PoolManager.Instance.BlockCrushEffect_Pool.GetObject().Spawn(null, transform.position);

                if (LockPower == 0) {
                    chip.lockDestroy = false;

                    if (chip.id == 20) {
                        AudioAssistant.Shot("ChipCrush", 0.5f);
                        yield return StartCoroutine(DestroyChipNowRoutine());
                    }
                }
            }
        }

        /// <summary>
        /// Shows the per-id crush effect for one second when a pool exists for that id, then
        /// detaches the chip and waits for DestroyAnim to finish before destroying the object.
        /// </summary>
        private IEnumerator DestroyChipNowRoutine() {
            chip.animController.Play("DestroyAnim");
            SetJewels(0);

            if (chip.id < PoolManager.Instance.BerryCrushEffect_Pools.Count) {
                var effect = PoolManager.Instance.BerryCrushEffect_Pools[chip.id].GetObject().Spawn(null, transform.position);

                yield return new WaitForSeconds(1f);

                effect.Despawn();
            }

            yield return new WaitForSeconds(0.1f);
            matching = false;
            chip.ParentRemove();
            var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;
            Destroy(gameObject);
        }

        private void DetectBorders() {
            if (!chip || !chip.parentSlot) {
                return;
            }

            var slot = chip.parentSlot.slot;

            foreach (var it in Utils.DirMap) {
                var map = it.Value;
                var otherSlot = FieldAssistant.main.GetSlot(slot.x + map[0], slot.y + map[1]);
                // Env is false only where the neighbour slot holds a chip with id 12 or a Soil
                // shell; missing slots, empty slots and any other chip give true.
                var canConnect = otherSlot && otherSlot.GetChip() && otherSlot.GetChip().id != 12 && (otherSlot.GetChip().shell == null
                    || !(otherSlot.GetChip().shell is Soil));

                tile.Env[it.Key] = !otherSlot || !otherSlot.GetChip() || canConnect;
            }

            tile.UpdateState();
        }
    }
}
