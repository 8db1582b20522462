/*
 * Cannon bomb chip that fires pooled cannonballs at every slot holding chips of one colour and
 * processes its booster on each slot once the ball lands. ApplyBoostOnSlot is the shared path for
 * manual use, which costs one move, and for the automatic use during destruction, which targets
 * the first chip of the largest simple-chip group unless a target is already set. Ball flight
 * times raise _duration, and the booster is deselected and the HUD restored one second after the
 * longest flight. Pool enter and exit reset the bomb and keep FieldAssistant.allCannonBombs in
 * step.
 */
using System.Collections;
using System.Linq;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;

namespace Match3Engine
{
    public class CannonBomb : ChipBehaviour, IBoostApplierChip
    {
        [SerializeField] private SkeletonAnimation _bombSkeleton;

        private Chip _chip;
        /// <summary>
        /// The chip this bomb was last applied to; while it is set, destruction skips the automatic
        /// boost.
        /// </summary>
        private Chip _lastBoostTarget;
        /// <summary>
        /// Longest ball flight time seen by this instance, used to delay the booster deselection.
        /// </summary>
        private float _duration;

        private void Awake()
        {
            _chip = GetComponent<Chip>();
            _chip.chipType = "CannonBomb";
            FieldAssistant.main.CacheItem(this);
            _chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };
            _duration = 0f;
        }

        private void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return _chip;
        }

        private IEnumerator DestroyChipFunction()
        {
            // A locked chip clears its destroying flag and stays on the board.
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;

            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        private IEnumerator DestroyChipNowRoutine()
        {
            if (MonoSingleton<Achievements>.Instance != null)
            {
                MonoSingleton<Achievements>.Instance.TrackExplodeBomb(this);
            }
            
            yield return StartCoroutine(AutoBoostRoutine());
            // Removal from the parent slot and the despawn come one frame after the automatic
            // boost.
            _chip.ParentRemove();
            Despawn();
        }

        public override void OnPoolEnter()
        {
            // The target is cleared on pool enter and exit, so a reused bomb fires again
            // automatically when destroyed.
            _lastBoostTarget = null;
            transform.localScale = Vector3.one;
            base.OnPoolEnter();
            matching = false;
            _chip.animController.Stop();
            FieldAssistant.main.allCannonBombs.Remove(this);
        }

        public override void OnPoolExit()
        {
            _lastBoostTarget = null;
            base.OnPoolExit();
            _chip.ResetChipTransform();
            _chip.animController.Play("FadeInAnim");
            FieldAssistant.main.allCannonBombs.Add(this);
            _bombSkeleton.AnimationState.SetAnimation(0, "normal", true);
        }

        public BoosterType GetConnectedBooster() => BoosterType.CannonBomb;

        public void HandleSelection()
        {
            _bombSkeleton.AnimationState.SetAnimation(0, "broken", true);
        }

        public void HandleCancelSelection()
        {
            _bombSkeleton.AnimationState.SetAnimation(0, "normal", true);
        }

        public bool ApplyBoostOnSlot(Slot slot, bool needWasteMove = true)
        {
            var chip = slot.GetChip();
            // Empty slots and non-standard tiles return false without spending a move.
            if (chip == null || !Utils.IsStandardTile(chip.id))
                return false;

            if (needWasteMove)
            {
                SessionAssistant.MovesCount--;
            }

            // Set before the explosion, so if the destruction path runs afterwards, its
            // TryPerformAutoBoost returns early and no second volley fires.
            _lastBoostTarget = chip;

            _chip.ProcessExplodeIn();
            PerformBoost(chip);

            // trigger effect from chip
            GetChip().parentSlot.slot.ProcessExplode();

            var boosterUsedEvent = new EventBus.EventBoosterUsed()
            {
                BoosterType = BoosterType.Beehive,
                Position = transform.position
            };
            EventBus.EventBusCommon.Publish(boosterUsedEvent);
            return true;
        }

        private void TryPerformAutoBoost()
        {
            if (_lastBoostTarget != null)
                return;

            // Takes the first slot of the largest group; a null or empty group means no boost.
            var pair = FieldAssistant.main.GetMostCountSimpleChipsGroup();
            if (pair == null || !pair.Any())
                return;
            
            var chip = pair.First().GetChip();
            if (!chip)
                return;
            
            var slot = chip.parentSlot.slot;
            if (!slot)
                return;
            
            // The automatic boost costs no move.
            ApplyBoostOnSlot(slot, false);
        }

        private IEnumerator AutoBoostRoutine()
        {
            TryPerformAutoBoost();
            yield return null;
        }

        private void PerformBoost(Chip chip)
        {
            AudioAssistant.Shot("CannonApply", 0.5f);
            MonoSingleton<PoolManager>.Instance.CannonBombBallUse_Pool.GetObject().Spawn(default, transform.position);
            
            var samples = FieldAssistant.main.GetOneColorChipSlots(chip.id, null);
            foreach (var targetSlot in samples)
            {
                // The coroutines run on the SessionAssistant singleton rather than on this
                // component, so they are not tied to this bomb's lifetime.
                MonoSingleton<SessionAssistant>.Instance.StartCoroutine(DoActionForSlot(targetSlot));
            }

            // Each DoActionForSlot has already run up to its first yield and raised _duration, so
            // the wait covers the longest flight: flights of 0.6 s and 0.9 s give 1.9 s, provided
            // _duration was below 0.9.
            MonoSingleton<SessionAssistant>.Instance.StartCoroutine(DeselectBooster(_duration + 1f));
        }

        private IEnumerator DeselectBooster(float duration)
        {
            yield return new WaitForSeconds(duration);
            SessionAssistant.logic.DeselectBooster(GetConnectedBooster());
            HUDController.ResetBoosterButtons();
            HUDController.RefreshBoosterButtons();
            // When the session has finished, the black carpet is hidden instead of the slots being
            // unblurred.
            if (!SessionAssistant.logic.IsFinished) {
                HUDController.UnblurSlots();
                Debug.Log("DeselectBooster");
            }
            else {
                MonoSingleton<HUDController>.Instance.BlackCarpet.Hide();
            }
        }

        private IEnumerator DoActionForSlot(Slot slot)
        {
            var chip = slot.GetChip();
            // The target is marked as matching before the ball flies, for the whole flight.
            chip.matching = true;

            var ballObj = MonoSingleton<PoolManager>.Instance.CannonBombBall_Pool.GetObject()
                .Spawn(default, transform.position) as ParticleEffectBase;
            var childPs = ballObj.transform.GetChild(0).GetComponent<ParticleSystem>();
            RecolorParticles(chip, childPs);

            var seq = AnimationAssistant.main.CannonBombBallsFlySet.Apply(ballObj.transform,
                new LocalTweenSet.Args() {TargetPos = slot.transform.position});
            var duration = seq.Duration();
            // Keeps the maximum flight time over all balls.
            if (_duration < duration)
                _duration = duration;
            SessionAssistant.AnimateForSeconds(duration);
            yield return seq.WaitForCompletion();

            // After landing, the combo flag is cleared, the booster is processed on the slot, a
            // hit effect spawns and the ball returns to its pool.
            chip.powerupCombo = false;

            slot.ProcessBooster(GetConnectedBooster(), true);
            MonoSingleton<PoolManager>.Instance.CannonBombBallHit_Pool.GetObject().Spawn(default, slot.transform.position);
            ballObj.Despawn();
        }

        private static void RecolorParticles(Chip chip, ParticleSystem ps)
        {
            var main = ps.main;
            // Colour index is chip.id % 10, so id 23 uses tileColors[3]; the alpha is kept from
            // the particle's current start colour.
            var col = ResourceManager.GetGameSettings().tileColors[chip.id % 10];
            col.a = main.startColor.color.a;
            main.startColor = new ParticleSystem.MinMaxGradient(col);
        }
    }
}
