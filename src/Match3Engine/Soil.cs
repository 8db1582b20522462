/*
 * Locks a chip under one or more soil layers. Attaching saves the chip's swap, match and replace
 * locks and sets them all. For chips whose id is not 20, it also raises every active sprite and
 * particle renderer by 40 sorting orders, plays a locked animation and adds an overlay sprite. A
 * match, an explosion or a nearby match removes at most one layer per session event. Removing the
 * last layer undoes these changes and destroys the soil. Update watches the session change counter
 * and rebuilds the borders from neighbouring slots, throttled.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Match3Engine;

namespace Match3Engine
{
    public class Soil : Shell
    {
        public float chipScale = 1f;
        public Sprite chipOverlay;

        /// <summary>
        /// Taken from a BorderedTile on the same object; DetectBorders writes its flags and calls
        /// UpdateState.
        /// </summary>
        protected BorderedTile _tile = null;

        protected SpriteRenderer _midSr;
        protected SpriteRenderer _topSr;

        protected bool _defChipLockMatch = false;

        string prevAnim = null;

        /// <summary>
        /// The last seen SessionAssistant.changes value; any difference marks the borders as
        /// needing a refresh.
        /// </summary>
        int _prevChangesId = 0;
        bool _updateBorders = false;
        /// <summary>
        /// The earliest time another border refresh may be scheduled, which keeps refreshes at
        /// least 0.2 s apart.
        /// </summary>
        float _nextUpdateTime = 0f;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);

            _chip = GetComponent<Chip>();
            _sr = GetComponent<SpriteRenderer>();
            _tile = GetComponent<BorderedTile>();

            // Storing the event count at creation makes a destroy attempt in the same session
            // event as the soil's birth do nothing.
            _eventCountBorn = SessionAssistant.EventCount;
        }
        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        private void Update()
        {
            if (_prevChangesId != MonoSingleton<SessionAssistant>.Instance.changes)
            {
                _prevChangesId = MonoSingleton<SessionAssistant>.Instance.changes;
                _updateBorders = true;
            }

            // A change that arrives before _nextUpdateTime stays pending for a later frame;
            // DetectBorders then runs 0.1 s after it is scheduled.
            if (_updateBorders && (Time.time > _nextUpdateTime))
            {
                _updateBorders = false;
                _nextUpdateTime = Time.time + 0.2f;
                InvokeHelper.Invoke(DetectBorders, 0.1f);
            }

            if (_chip != null)
            {
                // The soil follows the chip's position every frame.
                transform.position = _chip.transform.position;
            }
        }

        public override void SetChip(Chip chip)
        {
            _chip = chip;

            // worldPositionStays is false, so the soil keeps its local transform values, now
            // relative to the chip.
            transform.SetParent(chip.transform, false);

            Initialize();
        }

        public override void Initialize()
        {
            if (_chip)
            {
                _defChipLockSwap = _chip.lockSwap;
                _defChipLockMatch = _chip.lockMatch;
                _defChipLockReplace = _chip.lockReplace;

                _chip.lockSwap = true;
                _chip.lockMatch = true;
                _chip.lockReplace = true;

                // Chips with id 20 get only the lock flags: no sorting shift, animation or
                // overlay.
                if (_chip.id != 20)
                {
                    var baseSortingOrder = 0;

                    // The soil is a child of the chip, so deactivating it keeps its own renderers
                    // out of the active-only searches below.
                    gameObject.SetActive(false);
                    SpriteRenderer[] srs = _chip.GetComponentsInChildren<SpriteRenderer>(false);
                    foreach (var spr in srs)
                    {
                        spr.sortingOrder += 40;
                        if (spr.sortingOrder > baseSortingOrder)
                        {
                            // Tracks the highest raised order. For example, orders 0 and 5 become
                            // 40 and 45, so the overlay below is drawn at 46.
                            baseSortingOrder = spr.sortingOrder;
                        }
                    }

                    ParticleSystem[] parts = _chip.GetComponentsInChildren<ParticleSystem>(false);
                    foreach (var p in parts)
                    {
                        var psr = p.GetComponent<Renderer>();
                        psr.sortingOrder += 40;
                    }
                    gameObject.SetActive(true);

                    Animation anim = _chip.GetComponentInChildren<Animation>();
                    // Throws if the chip has no Animation in its children; the clip must be named
                    // LockedAnim.
                    anim.Play("LockedAnim");

                    _midSr = Utils.CreateChildSprite(transform, "MidSr", baseSortingOrder + 1);
                    _midSr.sprite = chipOverlay;
                }
            }

            SetPower(power);
            DetectBorders();
        }

        public override void SetPower(int power)
        {
            this.power = Mathf.Max(0, power);

            // Layers above one show a top sprite. Power 3 uses sprites[1], so sprites needs at
            // least power minus one entries.
            if (this.power > 1)
            {
                if (_topSr == null)
                {
                    _topSr = Utils.CreateChildSprite(transform, "TopSr", _sr.sortingOrder + 2);
                }

                _topSr.sprite = sprites[this.power - 2];
            }
            else
            if (_topSr)
            {
                Destroy(_topSr);
            }
        }

        public override bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());

            // StartCoroutine runs the routine up to its first yield at once, and it yields nothing
            // before finishing. So power here is already lowered when a layer was removed. For
            // example, a bonus chip going from 2 layers to 1 returns false, and any non-bonus chip
            // returns true.
            return ((GetChip().bonus != Chip.BonusType.Bonus) || (power > 1)) ? true : false;
        }

        public override bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());

            return ((GetChip().bonus != Chip.BonusType.Bonus) || (power > 1)) ? true : false;
        }

        public override bool ProcessMatchNear(Chip near)
        {
            // A nearby match can reach a soil without a chip; that case returns false and removes
            // no layer.
            if (GetChip())
            {
                StartCoroutine(TryDestroyFunction());

                return ((GetChip().bonus != Chip.BonusType.Bonus) || (power > 1)) ? true : false;
            }

            return false;
        }

        protected override IEnumerator TryDestroyFunction()
        {
            // At most one layer goes per session event, and none once power is 0.
            if ((_eventCountBorn != SessionAssistant.EventCount) && (power > 0))
            {
                _eventCountBorn = SessionAssistant.EventCount;

                SetPower(power - 1);

                MonoSingleton<PoolManager>.Instance.SoilCrushEffect_Pool.GetObject().Spawn(null, transform.position);
                AudioAssistant.Shot(CrushSoundName, 0.5f);

                // The last layer restores the chip's locks, clears its shell, lowers any raised
                // sorting back by 40 and plays the idle animation before the soil is destroyed.
                if (power == 0)
                {
                    _chip.lockSwap = _defChipLockSwap;
                    _chip.lockMatch = _defChipLockMatch;
                    _chip.lockReplace = _defChipLockReplace;

                    _chip.shell = null;
                    // The 40-order shift is undone only for chips where Initialize applied it.
                    int sortingShift = (_chip.id != 20) ? 40 : 0;
                    SpriteRenderer[] srs = _chip.GetComponentsInChildren<SpriteRenderer>();
                    foreach (var spr in srs)
                    {
                        spr.sortingOrder -= sortingShift;
                    }

                    ParticleSystem[] parts = _chip.GetComponentsInChildren<ParticleSystem>(false);
                    foreach (var p in parts)
                    {
                        var psr = p.GetComponent<Renderer>();
                        psr.sortingOrder -= sortingShift;
                    }

                    // Deactivating hides the soil at once, because Destroy only takes effect
                    // later.
                    gameObject.SetActive(false);

                    Animation anim = _chip.GetComponentInChildren<Animation>();
                    anim.Play("IdleAnim");

                    Destroy(gameObject);
                }
            }

            yield break;
        }

        void DetectBorders()
        {
            // Borders need the chip to sit in a slot so its grid coordinates are known.
            if (!_chip || (_chip.parentSlot == null))
            {
                return;
            }

            Slot slot = _chip.parentSlot.slot;

            foreach (KeyValuePair<int, int[]> kvp in Utils.DirMap)
            {
                int[] pos = kvp.Value;

                // A position outside the field gives a null slot, which counts as open (true)
                // below.
                Slot n = FieldAssistant.main.GetSlot(slot.x + pos[0], slot.y + pos[1]);

                if (n != null && (n.GetChip() != null))
                {
                    // A neighbour is true unless its chip has id 12 or is covered by a Soil shell;
                    // a neighbour with no slot or no chip is also true.
                    _tile.Env[kvp.Key] = ((n.GetChip().id != 12) && 
                    ((n.GetChip().shell == null) || !(n.GetChip().shell is Soil))) 
                    ? true : false;
                }
                else
                {
                    _tile.Env[kvp.Key] = true;
                }
            }

            _tile.UpdateState();
        }
    }
}
