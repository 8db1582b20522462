/*
 * Runs conveyor chains that shift chips one step along linked Transporter slots after each player
 * move. Transporters form a chain through Next and Prev. The one marked Main watches the moves
 * counter and, after a move, locks swapping and pushes its chip to Next, or to Prev when Inverse
 * is set. Each link records its own chip before accepting the incoming one and passes that chip
 * on, stopping when the call reaches Main, so every chip advances one position. Links that are not
 * side by side move chips with hide and appear animations instead of sliding.
 */
using System.Collections;
using UnityEngine;

namespace Match3Engine {
    public class Transporter : Immovable {
        public enum Directions {
            up,
            down,
            left,
            right
        }

        public float MoveDuration = 0.3f;

        public int TransportId;
        public Slot slot;
        public Sprite[] sprites;
        public GameObject[] stateObjects;
        public SpriteRenderer Substrate;
        public Directions substrateDirection;
        public float MoveDelay;
        public bool Inverse;
        public Transporter Next;
        public Transporter Prev;
        public bool Main;

        private float _prevMoveTime;
        private Side _nextSide;
        private Side _prevSide;
        private int _lastMovesCount;
        private Chip _currChip;
        private Coroutine _moveCoroutineRef;
        private Vector3 _prevChipPos;
        private Chip _prevChip;
        private bool _moving;

        private bool movingChipInNear;

        protected void Awake() {
        }

        protected void Start() {
            SetChip(slot.GetChip());

            if (Main) {
                _lastMovesCount = SessionAssistant.MovesCount;
            }

            CheckSubstrateForChip(GetChip());
        }

        /// <summary>
        /// No shift happens when the previous count was 0, and while a routine is running a change
        /// is only recorded.
        /// </summary>
        protected void Update() {
            if (Main && _lastMovesCount != SessionAssistant.MovesCount && SessionAssistant.MovesCount > 0 && !SessionAssistant.logic.IsFinished) {
                var prevMovesCount = _lastMovesCount;
                _lastMovesCount = SessionAssistant.MovesCount;

                if (_moveCoroutineRef == null && prevMovesCount != 0) {
                    ControlAssistant.LockSwap();
                    _moveCoroutineRef = StartCoroutine(StartMovingChipsRoutine());
                }
            }
        }

        public override void Initialize() {
            if (Next) {
                _nextSide = GetNeighborSide(Next.slot);
            }

            if (Prev) {
                _prevSide = GetNeighborSide(Prev.slot);
            }

            CheckSubstrateDirection();
        }

        /// <summary>
        /// The SessionAssistant counters are raised for the whole shift and lowered on both exit
        /// paths, and swapping is unlocked on both. The routine waits until the session allows it,
        /// starts the chain, then waits until the neighbour that took Main's chip calls
        /// FinishMoveChip, plus 0.1 seconds.
        /// </summary>
        private IEnumerator StartMovingChipsRoutine(float delay = 0.1f) {
            SessionAssistant.Instance.transporting++;
            yield return new WaitForSeconds(delay);
            yield return StartCoroutine(Utils.WaitFor(SessionAssistant.Instance.CanIWait, 0.2f));

            if (SessionAssistant.MovesCount <= 0) {
                _moveCoroutineRef = null;
                SessionAssistant.Instance.transporting--;
                ControlAssistant.UnlockSwap();

                yield break;
            }

            SessionAssistant.Instance.animate++;
            SessionAssistant.Instance.matching++;
            AudioAssistant.Shot("TransporterMove", 0.5f);

            var chip = GetChip();

            if (chip == null && ResourceManager.GetGeneralSettings().DebugMode) {
                Debug.Log("To long has no chip! Slot - " + slot.x + ":" + slot.y);
            }

            // This flag is cleared by FinishMoveChip, which the receiving neighbour calls when its
            // fromSlot is this slot.
            movingChipInNear = true;

            if (Inverse) {
                Prev.MoveBackward(slot, chip);
            } else {
                Next.MoveForward(slot, chip);
            }

            var wait_chip = new WaitWhile(() => movingChipInNear);
            yield return wait_chip;
            yield return new WaitForSeconds(0.1f);

            SessionAssistant.EventCount++;
            SessionAssistant.Instance.animate--;
            SessionAssistant.Instance.matching--;
            SessionAssistant.Instance.transporting--;
            _moveCoroutineRef = null;
            SlotGravity.Reshading();
            ControlAssistant.UnlockSwap();
        }

        /// <summary>
        /// nextChip is read before the incoming chip's move starts, so this link's old chip is the
        /// one passed on. A link whose Prev is not a side neighbour teleports the chip instead of
        /// sliding it.
        /// </summary>
        protected void MoveForward(Slot fromSlot, Chip chip) {
            var nextChip = GetChip();

            if (slot != null
                && chip != null) {
                Utils.FixChipPositionZ(slot.gameObject, chip.chipView);
            }

            if (_prevSide == Side.Null) {
                StartCoroutine(TeleportChipRoutine(fromSlot, chip));
            } else {
                StartCoroutine(MoveChipRoutine(fromSlot, chip));
            }

            // Main closes the loop, and a link without Next ends an open chain.
            if (Main || !Next) {
                return;
            }

            Next.MoveForward(slot, nextChip);
        }

        /// <summary>
        /// Mirrors MoveForward for Inverse chains, walking Prev and checking the side toward Next.
        /// </summary>
        protected void MoveBackward(Slot fromSlot, Chip chip) {
            var prevChip = GetChip();

            if (slot != null
                && chip != null) {
                Utils.FixChipPositionZ(slot.gameObject, chip.chipView);
            }

            if (_nextSide == Side.Null) {
                StartCoroutine(TeleportChipRoutine(fromSlot, chip));
            } else {
                StartCoroutine(MoveChipRoutine(fromSlot, chip));
            }

            if (Main || !Prev) {
                return;
            }

            Prev.MoveBackward(slot, prevChip);
        }

        public void FinishMoveChip() {
            movingChipInNear = false;
            SessionAssistant.Instance.RestartHint();
        }

        /// <summary>
        /// The _moving guard drops a second move started on this link while one is running.
        /// waitChip stays raised for the whole slide, so SlotGravity cannot drop another chip into
        /// this slot. The chip and substrate slide from the source slot over MoveDuration seconds;
        /// with 0.3 seconds, they are halfway after 0.15 seconds.
        /// </summary>
        protected IEnumerator MoveChipRoutine(Slot fromSlot, Chip chip) {
            if (_moving) {
                yield break;
            }

            var posA = fromSlot.transform.position;
            var posB = slot.transform.position;
            _moving = true;

            CheckSubstrateForChip(chip);
            Substrate.transform.position = posA;

            if (chip) {
                slot.gravity = !chip.lockGravity;
            }

            SessionAssistant.Instance.matching++;

            slot.waitChip++;
            var progress = 0f;

            while (progress < MoveDuration) {
                if (chip != null) {
                    chip.transform.position = Vector3.Lerp(posA, posB, progress / MoveDuration);
                }

                Substrate.transform.position = Vector3.Lerp(posA, posB, progress / MoveDuration);
                progress += Time.deltaTime;

                yield return 0;
            }

            if (chip != null) {
                chip.transform.position = posB;
                chip.movementID = SessionAssistant.Instance.GetMovementID();
                chip.ResetChipTransform();
            }

            // The neighbour that sent the chip gets FinishMoveChip only after the chip is placed.
            SetChip(chip);
            slot.waitChip--;

            if (Prev && Prev.slot == fromSlot) {
                Prev.FinishMoveChip();
            }

            if (Next && Next.slot == fromSlot) {
                Next.FinishMoveChip();
            }

            Substrate.transform.localPosition = Vector3.zero;

            if (slot != null
                && chip != null) {
                Utils.FixChipPositionZ(slot.gameObject, chip.chipView);
            }

            SessionAssistant.Instance.matching--;
            SessionAssistant.EventCount++;
            _moving = false;
        }

        /// <summary>
        /// Hides the chip, moves it to this transporter while it is invisible, plays AppearAnim,
        /// and afterwards restarts whatever animation was playing before the hide.
        /// </summary>
        private IEnumerator TeleportChipRoutine(Slot fromSlot, Chip chip) {
            if (_moving) {
                yield break;
            }

            _moving = true;

            CheckSubstrateForChip(chip);
            Substrate.transform.position = slot.transform.position;
            var chipAnim = !chip ? null : chip.GetComponent<Animation>();
            var prevAnimName = string.Empty;

            if (chipAnim) {
                prevAnimName = Utils.GetCurrAnimationName(chipAnim);
                chipAnim.Play("HideAnim");
            }

            SessionAssistant.Instance.matching++;

            slot.waitChip++;

            if (chipAnim) {
                while (chipAnim && chipAnim.isPlaying) {
                    yield return 0;
                }
            }

            if (chip != null) {
                chip.transform.position = transform.position;

                if (chipAnim) {
                    chipAnim.Play("AppearAnim");
                    yield return Utils.WaitForAnimation(chipAnim);
                }

                chip.ResetChipTransform();
            }

            SetChip(chip);
            slot.waitChip--;

            if (Prev && Prev.slot == fromSlot) {
                Prev.FinishMoveChip();
            }

            if (Next && Next.slot == fromSlot) {
                Next.FinishMoveChip();
            }

            if (slot != null
                && chip != null) {
                Utils.FixChipPositionZ(slot.gameObject, chip.chipView);
            }

            SessionAssistant.Instance.matching--;
            _moving = false;

            if (chipAnim && !string.IsNullOrEmpty(prevAnimName)) {
                while (chipAnim && chipAnim.isPlaying) {
                    yield return 0;
                }

                if (chipAnim) {
                    chipAnim.Play(prevAnimName);
                }
            }
        }

        /// <summary>
        /// Slot gravity stays on for an empty slot and for chips without lockGravity.
        /// </summary>
        protected void SetChip(Chip chip) {
            slot.SetChip(chip);
            slot.gravity = !chip || !chip.lockGravity;
        }

        public override Chip GetChip() {
            return slot.GetChip();
        }

        /// <summary>
        /// Returns Side.Null when s is none of this slot's near slots, which the move methods use
        /// to choose teleporting.
        /// </summary>
        private Side GetNeighborSide(Slot s) {
            foreach (var side in Utils.allSides) {
                if (slot.GetNearSlot(side) == s) {
                    return side;
                }
            }

            return Side.Null;
        }

        /// <summary>
        /// Hides the substrate under chips that lock both gravity and destruction.
        /// </summary>
        private void CheckSubstrateForChip(Chip chip) {
            if (chip && chip.lockGravity && chip.lockDestroy) {
                Substrate.color = new Color(0, 0, 0, 0);
            } else {
                Substrate.color = Color.white;
            }
        }

        /// <summary>
        /// When Next is not adjacent and Prev exists, Prev's stored substrateDirection is reused,
        /// so the result depends on whether Prev was initialized first. Otherwise the direction
        /// points toward Next, or away from it when Next is not adjacent: Next one row higher and
        /// adjacent gives up, while Next two rows higher with no Prev gives down.
        /// </summary>
        public Directions GetSubstrateDirection() {
            var isNeibour = IsNeibour(Next);

            if (!isNeibour && Prev != null) {
                return Prev.substrateDirection;
            }

            return slot.y < Next.slot.y ? isNeibour ? Directions.up : Directions.down :
                slot.y > Next.slot.y ? isNeibour ? Directions.down : Directions.up :
                slot.x < Next.slot.x ? isNeibour ? Directions.right : Directions.left :
                isNeibour ? Directions.left : Directions.right;
        }

        private void CheckSubstrateDirection() {
            substrateDirection = GetSubstrateDirection();

            switch (substrateDirection) {
            case Directions.up:
                Substrate.transform.localEulerAngles = new Vector3(0, 0, -90);

                break;
            case Directions.down:
                Substrate.transform.localEulerAngles = new Vector3(0, 0, 90);

                break;
            case Directions.right:
                Substrate.transform.localEulerAngles = new Vector3(0, 0, 180);

                break;
            case Directions.left:
                Substrate.transform.localEulerAngles = new Vector3(0, 0, 0);

                break;
            }

            // A side counts as joined when that neighbour exists, has the same direction and is
            // adjacent. Sprite 0 means both sides are joined, 1 only Next, 2 only Prev and 3
            // neither, so sprites needs four entries.
            var separatedPrev = Prev == null || Prev.GetSubstrateDirection() != substrateDirection || !IsNeibour(Prev);
            var separatedNext = Next == null || Next.GetSubstrateDirection() != substrateDirection || !IsNeibour(Next);
            Substrate.sprite = sprites[!separatedNext ? !separatedPrev ? 0 : 1 : !separatedPrev ? 2 : 3];

            // Only the state object whose index equals the direction's enum value (up 0, down 1,
            // left 2, right 3) is active.
            for (var i = 0; i < stateObjects.Length; i++) {
                if (i < stateObjects.Length) {
                    stateObjects[i].SetActive(i == (int)substrateDirection);
                }
            }
        }

        /// <summary>
        /// Scans this slot's straight side offsets and checks whether the transporter on any of
        /// those slots is the given one.
        /// </summary>
        private bool IsNeibour(Transporter transporter) {
            for (var m = 0; m < slot.straightSidesOffsets.GetLength(0); m++) {
                var ns = FieldAssistant.main.GetSlot(slot.x + slot.straightSidesOffsets[m, 0], slot.y + slot.straightSidesOffsets[m, 1]);

                if (!ns) {
                    continue;
                }

                var nt = ns.GetTransporter();

                if (nt != null && nt == transporter) {
                    return true;
                }
            }

            return false;
        }
    }
}
