/*
 * Multi-hit blocker that cannot be matched or swapped, with a sprite that shows its remaining hit
 * points. Its chip's DestroyPredicate takes one hit point per accepted hit and returns true only
 * once the count reaches zero. lockDamage allows one hit at a time; it opens again when the hit
 * animation ends or the session reports a completed move, a moves-count change or a used booster.
 * On final destruction a slice the level collects is destroyed with Destroy, while an uncollected
 * one plays its destroy animation and returns to the pool.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using Random = UnityEngine.Random;

namespace Match3Engine
{
    public class Slice : ChipBehaviour
    {
        public int CrushEffect;
        [UnityEngine.SerializeField]
        private UnityEngine.Sprite[] _stateSprites;
        [UnityEngine.SerializeField]
        private UnityEngine.SpriteRenderer _stateRenderer;
        [UnityEngine.SerializeField]
        private TweenSet _hitAnimSet;
        [UnityEngine.SerializeField]
        private UnityEngine.ParticleSystem _hitPS;

        private Chip _chip;
        private int _hitPoints;
        private UnityEngine.Vector3 _stateRendererDefaultPos;
        private bool lockDamage;

        /// <summary>
        /// Hit points double as the sprite index and are clamped below at 0; only a decrease plays
        /// the hit effect, so resetting to full in OnPoolExit stays silent.
        /// </summary>
        private int HitPoints
        {
            get => _hitPoints;
            set
            {
                var lastValue = _hitPoints;
                _hitPoints = UnityEngine.Mathf.Clamp(value, 0, _stateSprites.Length);
                var newValue = _hitPoints;

                if (newValue < 0)
                {
                    newValue = 0;
                }

                _stateRenderer.sprite = _stateSprites[newValue];

                if (_hitPoints < lastValue)
                {
                    PlayHit();
                }
            }
        }
        
        void Awake()
        {
            _chip = GetComponent<Chip>();
            // Starts at Length-1, e.g. 3 sprites give 2 hits: 2 to 1 animates, 1 to 0 makes the
            // predicate true.
            _hitPoints = _stateSprites.Length - 1;
            _stateRenderer.sprite = _stateSprites[_hitPoints];

            _chip.chipType = "Slice";
            _chip.lockMatch = true;
            _chip.lockReplace = true;
            _chip.DestroyPredicate += ChipDestroyPredicate;

            _chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };

            _stateRendererDefaultPos = _stateRenderer.transform.localPosition;
            // These are static session events; they are removed only in OnDestroy, so a pooled
            // slice keeps receiving them.
            SessionAssistant.OnCompletedMove += EnableDamage;
            SessionAssistant.OnMovesCountWasChanged += EnableDamage;
            SessionAssistant.OnBoosterUsed += EnableDamage;
        }

        /// <summary>
        /// The first call after an unlock takes one hit and locks; later calls in the same window
        /// only report the state, so two blasts in one move cost one hit point.
        /// </summary>
        bool ChipDestroyPredicate()
        {
            if (!lockDamage)
            {
                lockDamage = true;
                HitPoints--;
            }

            return HitPoints == 0;
        }

        void EnableDamage()
        {
            lockDamage = false;
        }
        
        void OnDestroy()
        {
            matching = false;
            // allSlices holds one collection per chip id.
            FieldAssistant.main.allSlices[_chip.id].Remove(this);
            SessionAssistant.OnCompletedMove -= EnableDamage;
            SessionAssistant.OnMovesCountWasChanged -= EnableDamage;
            SessionAssistant.OnBoosterUsed -= EnableDamage;
        }

        public override Chip GetChip()
        {
            return (_chip);
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            _chip.animController.Stop();

            FieldAssistant.main.allSlices[_chip.id].Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            _chip.animController.Play("FadeInAnim");
            HitPoints = _stateSprites.Length - 1;

            _chip.friable = true;
            _chip.lockMatch = true;
            _chip.lockReplace = true;

            FieldAssistant.main.allSlices[_chip.id].Add(this);
        }

        IEnumerator DestroyChipFunction()
        {
            if (_chip.lockDestroy)
            {
                _chip.destroing = false;
                yield break;
            }

            matching = true;

            CollectLevelLogic collectLogic = SessionAssistant.logic;
            if (collectLogic.Collect(new CollectItemData
            {
                id = _chip.id,
                item = this.transform,
                bornPos = this.transform.position,

                upScale = 0.7F,
                concreteSpriteRenderer = concreteSpriteRenderer,
                canFlyChip = false
            }))
            {
                matching = false;
                _chip.ParentRemove();

                // The crush effect comes from the CrushEffect field, not chip.id; this path
                // destroys the object instead of pooling it.
                PoolManager.Instance.BerryCrushEffect_Pools[CrushEffect].GetObject().Spawn(parent: null, pos: transform.position);
                Destroy(gameObject);
                AudioAssistant.Shot("AcornCrush", 0.5f);
                yield break;
            }
            AudioAssistant.Shot("AcornCrush", 0.5f);
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        IEnumerator DestroyChipNowRoutine()
        {
            // Animation for destroy chip
            _chip.animController.Play("DestroyAnim");

            var effect = (EffectBase)PoolManager.Instance.BerryCrushEffect_Pools[CrushEffect].GetObject().Spawn(parent: null, pos: transform.position);


            yield return new WaitForSeconds(0.1f);

            matching = false;
            _chip.ParentRemove();

            WaitWhile wait_anim = new WaitWhile(() => _chip.animController.isPlaying);

            yield return wait_anim;

            Despawn();
        }

        private void PlayHit()
        {
            // At zero hit points no animation plays and lockDamage is not reopened here, since the
            // predicate already returns true.
            if (_hitPoints > 0)
            {
                _hitAnimSet.Apply(_stateRenderer.transform, new TweenSet.Args
                {
                    SpriteRenderer = _stateRenderer
                });
                _hitPS.Play();

                StartCoroutine(DenableDamage(_hitAnimSet.Duration));
            }
        }

        /// <summary>
        /// Reopens damage once the hit tween has run, so a second hit can land within the same
        /// move.
        /// </summary>
        private IEnumerator DenableDamage(float t)
        {
            yield return new UnityEngine.WaitForSeconds(t);

            lockDamage = false;
        }
    }
}
