/*
 * Covers a chip and gives it up layer by layer. SetChip parents the shell under the chip, and
 * Initialize stores the current session event count, saves the chip's three lock flags and then
 * sets all three. ProcessMatchIn and ProcessExplodeIn each start TryDestroyFunction, which takes
 * one power level per session event. When power reaches zero, it restores the saved flags, clears
 * the chip's shell reference and destroys the shell object. In this class, ProcessMatchNear
 * returns false and does nothing.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// A cover over a chip (ice; soil derives from it): while it has power the chip cannot be
    /// matched, swapped or replaced, and each match in it, explosion or match beside it takes one
    /// layer, at most one per session event. The last layer gives the chip back its locks.
    /// </summary>
    public class Shell : MonoBehaviour
    {
        public int power = 1;
        public int MaxPower = 3;
        public bool blocker = true;
        public Sprite[] sprites = new Sprite[0];
        public string CrushSoundName = "IceCrush";

        protected Chip _chip;
        protected SpriteRenderer _sr;
        /// <summary>
        /// Holds -1 until Initialize runs, then the event count of the last hit. A hit in the same
        /// event as placement, or a second hit in one event, leaves power unchanged.
        /// </summary>
        protected int _eventCountBorn = -1;
        protected bool _defChipLockSwap;
        protected bool _defChipLockReplace;
        private bool _defChipLockMatch;

        public Chip GetChip()
        {
            return _chip;
        }

        public virtual void SetChip(Chip chip)
        {
            _chip = chip;
            transform.SetParent(chip.transform, false);
            Initialize();
        }

        public virtual void Initialize()
        {
            if (!_sr)
                _sr = GetComponent<SpriteRenderer>();
            _eventCountBorn = SessionAssistant.EventCount;
            if (!_chip)
                return;
            // The chip's own flags are saved before they are forced to true, so the last layer can
            // give them back.
            _defChipLockSwap = _chip.lockSwap;
            _defChipLockMatch = _chip.lockMatch;
            _defChipLockReplace = _chip.lockReplace;
            _chip.lockSwap = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;
        }

        public virtual void SetPower(int power)
        {
            this.power = Mathf.Max(0, power);
            if (_sr || (_sr = GetComponent<SpriteRenderer>()))
            {
                // A power of n shows sprites[n - 1]; power 2 shows sprites[1]. Power 0, or power
                // above sprites.Length, keeps the current sprite.
                if (this.power > 0 && this.power <= sprites.Length)
                    _sr.sprite = sprites[this.power - 1];
            }
        }

        public virtual bool ProcessMatchIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        public virtual bool ProcessExplodeIn()
        {
            StartCoroutine(TryDestroyFunction());
            return true;
        }

        public virtual bool ProcessMatchNear(Chip near)
        {
            return false;
        }

        protected virtual IEnumerator TryDestroyFunction()
        {
            if (_eventCountBorn == SessionAssistant.EventCount || power <= 0)
                yield break;
            _eventCountBorn = SessionAssistant.EventCount;
            SetPower(power - 1);
            AudioAssistant.Shot(CrushSoundName, 0.5f);
            // While layers remain, the chip stays locked.
            if (power > 0)
                yield break;
            if (_chip)
            {
                _chip.lockSwap = _defChipLockSwap;
                _chip.lockMatch = _defChipLockMatch;
                _chip.lockReplace = _defChipLockReplace;
                _chip.shell = null;
            }
            Destroy(gameObject);
        }
    }
}
