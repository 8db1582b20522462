using System;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// The chip on a field cell: its id (colour or kind), the slot it sits in, what it allows
    /// (match, swap, gravity, replace, destroy) and its destruction, which its ChipBehaviour
    /// animates through DestroyChipAction. Each frame it moves its view toward its slot, which is
    /// how gravity shows.
    /// </summary>
    public class Chip : MonoBehaviour
    {
        public enum PowerupType { Empty, Bomb, Rainbow }

        public enum BonusType { None, Bonus }

        /// <summary>
        /// Speed in units per second at which a chip falls toward its slot.
        /// </summary>
        public const float FallSpeed = 12f;

        public int id;
        public string chipType = "";
        public PowerupType powerup = PowerupType.Empty;
        public BonusType bonus = BonusType.None;
        public int movementID;
        public int distenscount;

        public GameObject artRoot;
        public GameObject chipView;
        public Animation animController;
        public Shell shell;

        [HideInInspector] public SlotForChip parentSlot;
        [HideInInspector] public SlotForChip prevSlot;

        public bool lockMatch;
        public bool lockSwap;
        public bool lockGravity;
        public bool lockReplace;
        public bool lockDestroy;
        public bool friable;
        public bool destroing;
        public bool matching;
        public bool swappingAnim;
        public bool powerupCombo;
        public bool collapseToPowerup;
        public bool isSkyLanterns;
        public bool isCollapsedIntoBooster;
        public bool discountedInBoostWays;
        public bool discountedInBoostHints;

        public Action DestroyChipAction;
        public Action HideChipAction;
        public Func<bool> DestroyPredicate;
        public Func<Chip, bool> MatchNearPredicate;
        public Action<int> OnSetSpriteByPowerup;

        /// <summary>
        /// The chip whose match last reached this one from a neighbour cell.
        /// </summary>
        [HideInInspector] public Chip LastNearMatchChip;

        private ChipBehaviour _behaviour;

        public ChipBehaviour ChipBehaviour
        {
            get
            {
                if (!_behaviour)
                    _behaviour = GetComponent<ChipBehaviour>();
                return _behaviour;
            }
        }

        public bool IsDestroing { get { return destroing; } }

        /// <summary>
        /// The colour the chip matches with: a timer bomb (60-65) matches the colour id % 60.
        /// </summary>
        public int matchColorId { get { return Utils.IsTimerTile(id) ? id % 60 : id; } }

        /// <summary>
        /// True while the chip has not yet reached its slot.
        /// </summary>
        public bool IsMoving
        {
            get { return parentSlot && !swappingAnim && (Vector2)transform.position != (Vector2)parentSlot.transform.position; }
        }

        private void Awake()
        {
            if (!artRoot)
                artRoot = gameObject;
            if (!chipView)
                chipView = artRoot;
            if (!animController)
                animController = GetComponentInChildren<Animation>() ?? gameObject.AddComponent<Animation>();
        }

        private void OnEnable()
        {
            if (FieldAssistant.main && !FieldAssistant.main.allChips.Contains(this))
                FieldAssistant.main.allChips.Add(this);
        }

        private void OnDisable()
        {
            if (FieldAssistant.main)
                FieldAssistant.main.allChips.Remove(this);
        }

        private void Update()
        {
            if (!IsMoving)
                return;
            var target = parentSlot.transform.position;
            var pos = transform.position;
            transform.position = Vector3.MoveTowards(pos, new Vector3(target.x, target.y, pos.z), FallSpeed * Time.deltaTime);
        }

        public Chip GetChip()
        {
            return this;
        }

        /// <summary>
        /// A pooled chip comes back to the field as new: not going, not matched, in no slot, and
        /// with no locks (its behaviour sets its own again after this).
        /// </summary>
        public void ResetState()
        {
            lockMatch = lockSwap = lockGravity = lockReplace = lockDestroy = false;
            destroing = false;
            matching = false;
            powerupCombo = false;
            collapseToPowerup = false;
            isCollapsedIntoBooster = false;
            LastNearMatchChip = null;
            shell = null;
            parentSlot = null;
        }

        public void ResetChipTransform()
        {
            if (!artRoot)
                return;
            artRoot.transform.localPosition = Vector3.zero;
            artRoot.transform.localScale = Vector3.one;
            artRoot.transform.localRotation = Quaternion.identity;
        }

        public void SetShell(Shell s)
        {
            shell = s;
            if (s)
                s.SetChip(this);
        }

        /// <summary>
        /// Takes the chip out of its slot; the slot becomes empty for gravity.
        /// </summary>
        public void ParentRemove()
        {
            if (parentSlot && parentSlot.chip == this)
                parentSlot.SetChip(null);
            parentSlot = null;
        }

        /// <summary>
        /// Destroys the chip unless it is locked or already going; a DestroyPredicate that answers
        /// false keeps it (e.g. a slice that needs more hits). Without a behaviour's own action the
        /// chip leaves its slot and is destroyed at once.
        /// </summary>
        public void DestroyChip()
        {
            if (destroing || lockDestroy)
                return;
            if (DestroyPredicate != null && !DestroyPredicate())
                return;
            destroing = true;
            if (DestroyChipAction != null)
            {
                DestroyChipAction();
            }
            else
            {
                ParentRemove();
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// Takes the chip off the field for another to take its slot: its behaviour's own action,
        /// else back to its pool, so a replaced bomb is no longer counted on the field.
        /// </summary>
        public void HideChip()
        {
            if (HideChipAction != null)
                HideChipAction();
            else if (ChipBehaviour)
                ChipBehaviour.Despawn();
            else if (artRoot)
                artRoot.SetActive(false);
        }

        /// <summary>
        /// A tap on a bomb or rainbow sets it off (a bomb's lockMatch keeps it out of colour groups
        /// only); a plain chip answers false.
        /// </summary>
        public bool ActivatePowerup()
        {
            if (powerup == PowerupType.Empty || destroing)
                return false;
            SessionAssistant.EventCount++;
            DestroyChip();
            return true;
        }

        /// <summary>
        /// A match beside this chip: only chips that react to neighbours (a predicate set by their
        /// behaviour, or friable ones) take it.
        /// </summary>
        public bool ProcessMatchNear(Chip near)
        {
            LastNearMatchChip = near;
            if (shell && shell.ProcessMatchNear(near))
                return true;
            if (MatchNearPredicate != null)
                return MatchNearPredicate(near);
            if (!friable || destroing)
                return false;
            DestroyChip();
            return true;
        }

        /// <summary>
        /// An explosion reaches this chip: its shell takes the hit first, else the chip goes.
        /// </summary>
        public bool ProcessExplodeIn()
        {
            if (shell && shell.ProcessExplodeIn())
                return true;
            if (destroing || lockDestroy)
                return false;
            DestroyChip();
            return true;
        }

        /// <summary>
        /// Matched in a group: its shell takes the match first, else the chip goes.
        /// </summary>
        public bool ProcessMatchIn()
        {
            if (shell && shell.ProcessMatchIn())
                return true;
            if (destroing || lockMatch)
                return false;
            DestroyChip();
            return true;
        }
    }
}
