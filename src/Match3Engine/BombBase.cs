/*
 * Abstract base for bomb chips on a match-3 board. Awake links the chip's DestroyChipAction to a
 * coroutine with three outcomes. A bomb marked by SetToComboMix only leaves its slot. A bomb with
 * powerupCombo set and a way of bombs found pulls its partners toward itself, explodes their slots
 * and asks BoostManager for a joint blast with its strongest partner. Any other bomb explodes
 * alone. While the blast runs, the coroutine raises SessionAssistant.Instance.animate and lowers
 * it again before it despawns. The pool hooks keep FieldAssistant.main.allBombs in step and reset
 * the energy, combo flags and hint effect.
 */
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using Spine.Unity;
using UnityEngine;
using UnityEngine.Serialization;
using EventBus;

namespace Match3Engine
{
    public abstract class BombBase : ChipBehaviour
    {
        /// <summary>
        /// ExplodeType is 1-based: it picks the crush sound (type 1 plays the first entry of
        /// BombCrushSounds) and ranks partners when choosing the strongest bomb of a combo.
        /// </summary>
        public int ExplodeType = 1;
        /// <summary>
        /// Passed to CollectEnergy once the bomb is gone; OnPoolEnter puts back the value captured
        /// in Awake, so a change made during play lasts only until the chip returns to the pool.
        /// </summary>
        public int Energy = 2;

        public int TournamentScore = 10;
        
        public float timeWaitNext = 0.05f;

        private float lockScale = 0.8f;

        public GameObject additionalBombRoot;
        
        public bool SpawnedFromAnotherBomb { get; set; }
        public ComboBoosterHint comboHintEffectPrefab;
        
        protected Chip chip;

        protected bool mixToCombo = false;
        public Vector3 mixToComboPos;

        private ComboBoosterHint _comboHintEffect;
        
        /// <summary>
        /// Marks this bomb as absorbed into another bomb's combo: the chip hides after 0.2 s and
        /// Update glides it to pos; with mixToCombo set, its own DestroyChipFunction skips both
        /// explosion branches and only removes, credits energy and despawns.
        /// </summary>
        public void SetToComboMix(Vector3 pos) {
            Invoke("Hide", 0.2f);
            mixToCombo = true;
            mixToComboPos = pos;
        }

        public override Chip GetChip()
        {
            return chip;
        }

        public float GetLockScale()
        {
            return lockScale;
        }
        
        /// <summary>
        /// Stamped with SessionAssistant.EventCount in OnPoolExit; DestroyChipFunction ignores a
        /// destroy request that arrives in the same event count the bomb was spawned in.
        /// </summary>
        protected int birth;
        protected int initEnergy;

        private ParticleSystem _comboHintParticles;
        private bool isComboHintShow;
        /// <summary>
        /// If the hint has particles, the hint object is forced active and only the particles start
        /// or stop; otherwise the whole object is toggled. A missing hint is logged instead of
        /// thrown, and the stored flag is updated either way.
        /// </summary>
        public bool comboHintShow
        {
            get => isComboHintShow;
            set
            {
                if (_comboHintParticles)
                {
                    _comboHintEffect.gameObject.SetActive(true);
            
                    if (value)
                        _comboHintParticles.Play();
                    else
                        _comboHintParticles.Stop();
                }
                else
                {
                    try
                    {
                        _comboHintEffect.gameObject.SetActive(value);
                    }
                    catch
                    {
                        Debug.LogError("no hint: " + gameObject.name, gameObject);
                    }
                }

                try
                {
                    _comboHintEffect.SwitchSideParticles();
                }
                catch
                {
                    Debug.LogError("no hint: " + gameObject.name, gameObject);
                }
                
                isComboHintShow = value;
            }
        }

        /// <summary>
        /// InitBomb runs after chip, the hint effect and initEnergy are set, so overrides can rely
        /// on all three.
        /// </summary>
        private void Awake()
        {
            chip = GetComponent<Chip>();
            chip.powerup = Chip.PowerupType.Bomb;
            
            _comboHintEffect = Instantiate(comboHintEffectPrefab, transform);
            _comboHintEffect.transform.localPosition = Vector3.zero;
            _comboHintParticles = _comboHintEffect.GetComponentInChildren<ParticleSystem>();

            initEnergy = Energy;
            
            chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };

            InitBomb();
            
            // Adding bomb special hint
            _comboHintEffect.AdjustTo(this);
        }

        protected virtual void InitBomb()
        {
        }

        private void OnDestroy()
        {
            matching = false;
            // Keeps the shared bomb registry free of bombs that no longer exist.
            FieldAssistant.main.allBombs.Remove(this);
        }

        void Start()
        {
            chip.animController.PlayQueued("IdleAnim");
            SessionAssistant.Instance.RestartHint(false);
        }

        protected virtual IEnumerator DestroyChipFunction()
        {
            // Bomb spawned after destroy - mark Destroying and doing nothing
            if (birth == SessionAssistant.EventCount)
            {
                // Clearing destroing lets the new bomb be targeted again in a later event.
                chip.destroing = false;
                yield break;
            }

            comboHintShow = false;

            matching = true;
            
            // Block user interaction
            SessionAssistant.Instance.animate ++;

            AudioAssistant.Shot(Constants.BombCrushSounds[ExplodeType - 1], 0.5f);

            // Without a parent slot there is no place to search for a combo from, so matching,
            // destroing and the animate counter are all undone before stopping.
            if (chip.parentSlot == null)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                {
                    Debug.LogError("[Bomb.DestroyChipFunction] Bomb not in slot");
                }

                matching = false;
                chip.destroing = false;
                SessionAssistant.Instance.animate--;
                yield break;
            }
            
            List<Slot> way = null;
            List<BombBase> wayBombs = null;
            // Both branches below are skipped for an absorbed bomb; it still reaches ParentRemove,
            // CollectEnergy and Despawn.
            if (!mixToCombo)
            {
                if (chip.powerupCombo)
                {
                    way = chip.parentSlot.slot.FindWayForPowerup(Chip.PowerupType.Bomb);
                }

                // A null way, or powerupCombo being false, falls through to a single explosion.
                if (way != null && chip.powerupCombo)
                {
                    var bombA = this;
                    BombBase bombB = null;
                
                    wayBombs = new List<BombBase>();
                
                    // Every slot's BombBase, this one included, goes into wayBombs for the event;
                    // bombB ends as the partner with the highest ExplodeType, ties going to the
                    // later one because of >=, e.g. partner types 1, 3, 3 pick the second type-3
                    // bomb.
                    foreach (var s in way)
                    {
                        var c = s.GetChip();
                        var b = c.gameObject.GetComponent<BombBase>();
                        wayBombs.Add(b);

                        if (b == this)
                        {
                            continue;
                        }
                        
                        if (bombB == null || b.ExplodeType >= bombB.ExplodeType)
                        {
                            bombB = b;
                        }

                        // The partner is marked before its slot explodes, so when its own destroy
                        // coroutine runs it skips the explosion and only follows this bomb.
                        b.SetToComboMix(transform.position);
                        s.ProcessExplode();
                    }

                    var evt = new EventBlastBombExploded();
                    evt.Bomb = this;
                    evt.FullComboWay = wayBombs;
                    EventBusCommon.Publish(evt);

                    if (Achievements.Instance != null)
                    {
                        Achievements.Instance.TrackExplodeBomb(bombA);
                        Achievements.Instance.TrackExplodeBomb(bombB);
                    }

                    // The art is hidden and the extra root shrinks over 0.2 s during the blast;
                    // both are restored before Despawn so a reused bomb appears normally.
                    chip.artRoot.SetActive(false);
                    if (additionalBombRoot != null) additionalBombRoot.transform.DOScale(0, .2f);
                    // The coroutine resumes only after BoostManager's combined blast finishes.
                    yield return BoostManager.Instance.ActivateExploudeForBomb(this, bombB);
                }
                else
                {
                    var evt = new EventBlastBombExploded();
                    evt.Bomb = this;
                    evt.FullComboWay = null;
                    EventBusCommon.Publish(evt);

                    if (Achievements.Instance != null)
                    {
                        Achievements.Instance.TrackExplodeBomb(this);
                    }
                    chip.artRoot.SetActive(false);
                    if (additionalBombRoot != null) additionalBombRoot.transform.DOScale(0, .2f);
                    yield return BoostManager.Instance.ActivateExploudeForBomb(this);
                }
            }


            chip.ParentRemove();
            
            SessionAssistant.logic.CollectEnergy(Energy, this);

            SessionAssistant.Instance.animate--;
            
            matching = false;
            chip.artRoot.SetActive(true);
            if (additionalBombRoot != null)
                additionalBombRoot.transform.localScale = Vector3.one;
            
            Despawn();
        }

        /// <summary>
        /// StopAllCoroutines cancels a destroy coroutine still in progress; clearing mixToCombo
        /// stops Update from moving the pooled object.
        /// </summary>
        public override void OnPoolEnter()
        {
            mixToCombo = false;
            base.OnPoolEnter();
            StopAllCoroutines();
            matching = false;

            Energy = initEnergy;
            comboHintShow = false;

            FieldAssistant.main.allBombs.Remove(this);
        }

        /// <summary>
        /// A fresh bomb cannot be matched or swapped, and powerupCombo makes its destruction search
        /// for a combo; birth is stamped for the same-event check.
        /// </summary>
        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.lockMatch = true;
            chip.lockReplace = true;
            chip.powerupCombo = true;
            birth = SessionAssistant.EventCount;

            comboHintShow = true;
            
            SpawnedFromAnotherBomb = false;
        
            FieldAssistant.main.allBombs.Add(this);
        }

        void Hide()
        {
            chip.HideChip();
        }

        void Update()
        {
            if (!mixToCombo) return;
            if (transform.position != mixToComboPos)
            {
                // Moves 10 units per second; MoveTowards stops exactly on the target, after which
                // the inequality check ends the movement.
                transform.position = Vector3.MoveTowards(transform.position, mixToComboPos, Time.deltaTime * 10f);
            }
        }
    }
}
