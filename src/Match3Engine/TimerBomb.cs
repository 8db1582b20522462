/*
 * Countdown chip that shows how many moves it has left. Each moves-count change from the session
 * makes it count down one step on the next frame. On reaching zero while expiry is allowed and the
 * level still has moves, it plays an explosion and fails the level. The explosion locks input and
 * raises SessionAssistant.Instance.animate; isAnimate records this so OnDestroy and OnPoolEnter
 * can undo both if the routine is cut short. Being matched instead defuses the bomb: it is
 * collected or plays a splash, and SessionAssistant.Instance.timerBomb stays raised while that
 * runs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Serialization;

namespace Match3Engine
{
    public class TimerBomb : ChipBehaviour
    {
        [Serializable]
        public class BombSpriteInfo
        {
            public Chip Base;
            public Sprite TimerSprite;
        }

        public int MovesLeft { get; private set; }

        [SerializeField] private List<BombSpriteInfo> _bombSpriteInfos;

        [SerializeField] private SpriteRenderer _baseRenderer;
        [SerializeField] private GameObject _timerRenderer;
        [SerializeField] private TextMeshProUGUI _textMesh;
        [SerializeField] private ParticleSystem _fuseParticles;

        private int _initialMovesCount;
        public Chip chip;
        public Animator stateAnimator;
        private bool exploded;
        
        void Awake()
        {
            chip = GetComponent<Chip>();
            chip.chipType = "TimerBomb";
            chip.discountedInBoostHints = true;

            // A new component has MovesLeft 0, so this sets the default of 10 unless a count was
            // set earlier; the result becomes the value ResetTimer restores.
            if (MovesLeft <= 0)
            {
                SetMovesCount(10);
            }
            _initialMovesCount = MovesLeft;
            FieldAssistant.main.CacheItem(this);
            ResetTimer();

            chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };

            SessionAssistant.OnMovesCountWasChanged += UpdateMovesCount;
        }

        void UpdateMovesCount()
        {
            // A coroutine cannot start on an inactive object, so the change is ignored there.
            if (!gameObject.activeInHierarchy)
            {
                return;
            }

            StartCoroutine(MovesCountChangeRoutine());
        }
        
        IEnumerator MovesCountChangeRoutine()
        {
            // Waiting one frame lets flags set during the same move, such as matching or
            // destroing, be read before counting.
            yield return null;

            // Expiry needs the bomb to be active, idle, not exploded, the level not complete, and
            // timerBomb non-zero.
            var canExpire = gameObject.activeInHierarchy && !chip.matching && !chip.destroing &&
                            !SessionAssistant.logic.IsCompleteWithoutFly && !exploded && 
                            SessionAssistant.Instance.timerBomb != 0;
            // When expiry is blocked the count still drops while above zero, e.g. 1 to 0, but no
            // explosion follows; at 0 nothing happens.
            if (!canExpire && MovesLeft == 0)
            {
                yield break;
            }
            
            MovesLeft -= 1;
            if (MovesLeft < 0)
            {
                MovesLeft = 0;
            }
            ChangeState();
            if (MovesLeft > 0)
            {
                _fuseParticles.Play();
            }
            else
            {
                _fuseParticles.Stop();
            }

            // No explosion if the level's own moves have run out at the same time.
            if (canExpire && MovesLeft == 0 && SessionAssistant.MovesCount > 0)
            {
                StartCoroutine(ExplosionRoutine());
                AudioAssistant.Shot("TimerExplosion", .5f);
            }

        }

        void RefreshMovesText()
        {
            _textMesh.text = MovesLeft.ToString();
            _textMesh.transform.DOBlendableScaleBy(Vector3.up * .25f, .2f).SetLoops(2, LoopType.Yoyo);
        }

        private void CheckBumping()
        {
            // The animator's slow idle holds above 2 moves; at 2 or fewer it is switched off.
            stateAnimator.SetBool("slowIDLE", MovesLeft > 2);
        }

        /// <summary>
        /// The timer display is only switched on here, never off; the explosion and splash routines
        /// hide it.
        /// </summary>
        void ChangeState()
        {
            if (MovesLeft > 0)
            {
                _timerRenderer.SetActive(true);
            }
            RefreshMovesText();
            CheckBumping();
        }

        private bool isAnimate;
        private IEnumerator ExplosionRoutine()
        {
            // Input stays locked for the whole 0.85 s of the explosion until the level is failed.
            ControlAssistant.LockInput();
            SessionAssistant.Instance.animate ++;
            isAnimate = true;
            _fuseParticles.Stop();

            yield return new WaitForSeconds(.35f);
            
            _timerRenderer.SetActive(false);
            var expl = PoolManager.Instance.TimerBombExplosion_Pool.GetObject().Spawn(parent: null, pos: chipView.transform.position);

            yield return new WaitForSeconds(.5f);
            
            SessionAssistant.Instance.animate --;
            isAnimate = false;
            SessionAssistant.logic.FailLevelFromTimerExplosion();
            ControlAssistant.UnlockInput(false);
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
            SessionAssistant.OnMovesCountWasChanged -= UpdateMovesCount;

            if (isAnimate)
            {
                isAnimate = false;
                SessionAssistant.Instance.animate --;
                ControlAssistant.UnlockInput(false);
            }
        }

        public override Chip GetChip()
        {
            return (chip);
        }

        public void AddExtraMoves(int count)
        {
            _fuseParticles.Play();
            // Adds to the current count, while SetMovesCount replaces it; both restart the fuse
            // and refresh the text.
            MovesLeft += count;
            ChangeState();
        }

        public void SetMovesCount(int count)
        {
            _fuseParticles.Play();

            MovesLeft = count;
            ChangeState();
        }
        
        IEnumerator DestroyChipFunction()
        {
            // exploded is set here and cleared only in OnPoolExit, so a second destroy request for
            // the same bomb does nothing.
            if (!exploded)
            {
                if (chip.lockDestroy)
                {
                    chip.destroing = false;
                    yield break;
                }

                SessionAssistant.Instance.timerBomb++;
                exploded = true;
                // Start destroy
                matching = true;

                CollectLevelLogic collectLogic = SessionAssistant.logic;
                if (collectLogic.Collect(new CollectItemData
                {
                    id = chip.id,
                    item = this.transform,
                    bornPos = this.transform.position,

                    upScale = 0.7F,
                    concreteSpriteRenderer = concreteSpriteRenderer
                }))
                {
                    // The collected bomb is removed from its slot, then destroyed outright after
                    // 0.2 s, with timerBomb lowered first.
                    matching = false;
                    chip.ParentRemove();
                    yield return new WaitForSeconds(.2f);
                    SessionAssistant.Instance.timerBomb--;
                    Destroy(gameObject);
                    yield break;
                }

                AudioAssistant.Shot("TimerExplosion", .5f);
                yield return StartCoroutine(DestroyChipNowRoutine());
                SessionAssistant.Instance.timerBomb--;
            }
        }   
        
        IEnumerator DestroyChipNowRoutine()
        {
            _timerRenderer.SetActive(false);
            var splash = PoolManager.Instance.TimerBombMatching_Pool.GetObject().Spawn(parent: null, pos: chipView.transform.position);

            yield return new WaitForSeconds(0.1f);

            matching = false;
            chip.ParentRemove();

            WaitWhile wait_anim = new WaitWhile(() => chip.animController.isPlaying);

            yield return wait_anim;

            Despawn();
        }

        public override void OnPoolEnter()
        {
            transform.localScale = Vector3.one;
            // Undoes the input lock and animate count if the explosion was interrupted by pooling.
            if (isAnimate)
            {
                isAnimate = false;
                SessionAssistant.Instance.animate --;
                ControlAssistant.UnlockInput(false);
            }

            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();

            FieldAssistant.main.allTimerBombs.Remove(this);
        }

        public override void OnPoolExit()
        {
            exploded = false;
            base.OnPoolExit();
            _timerRenderer.SetActive(true);
            chip.ResetChipTransform();
            chip.animController.Play("FadeInAnim");
            
            FieldAssistant.main.allTimerBombs.Add(this);
        }
        
        private void ResetTimer()
        {
            MovesLeft = _initialMovesCount;
            ChangeState();
            
            // LINQ First throws when no entry matches the chip's matchColorId, so the list needs
            // one entry per colour used.
            var info = _bombSpriteInfos.First(i => i.Base.matchColorId == GetChip().matchColorId);
            _fuseParticles.Play();
        }
    }
}
