/*
 * Plain coloured chip (chipType "Berry"). Awake picks a random sprite, wires destruction and
 * listens to the chip's powerup sprite event to fade a pattern overlay. On destruction the chip is
 * first offered to the collect logic: a collected chip despawns at once with a crush effect, and
 * an uncollected one plays its destroy animation and despawns when that ends. Awake and OnDestroy
 * maintain the item cache, while the pool hooks maintain FieldAssistant.main.allBerries.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using System;
using Spine.Unity;
using EventBus;

namespace Match3Engine
{
    public class SimpleChip : ChipBehaviour
    {
        public SpriteRenderer Sr;
        public SpriteRenderer ChipPattern;
        public Sprite[] sprites;
        Chip chip;
        Tween _twPatternFade;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            chip = GetComponent<Chip>();
            chip.chipType = "Berry";
            FieldAssistant.main.CacheItem(this);

            // With no sprites the renderer keeps its prefab sprite; the int Random.Range excludes
            // its maximum, so the index stays in 0..Length-1.
            if (sprites.Length > 0)
            {
                Sr.sprite = sprites[UnityEngine.Random.Range(0, sprites.Length)];
            }

            chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };

            chip.OnSetSpriteByPowerup += HandleSetSpriteByPowerup;
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolEnter()
        {
            transform.localScale = Vector3.one;
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();
            FieldAssistant.main.allBerries.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.ResetChipTransform();
            chip.animController.Play("AppearAnim");
            FieldAssistant.main.allBerries.Add(this);
        }

        public override Chip GetChip()
        {
            return (chip);
        }

        /// <summary>
        /// Any running fade is killed first so two tweens don't fight over the alpha; a negative i
        /// fades the pattern in, zero or above fades it out, each over 0.35 s.
        /// </summary>
        void HandleSetSpriteByPowerup(int i)
        {
            if (_twPatternFade != null)
            {
                _twPatternFade.Kill();
                _twPatternFade = null;
            }

            if (i < 0)
            {
                _twPatternFade = ChipPattern.DOFade(1.0f, 0.35f);
            }
            else
            {
                _twPatternFade = ChipPattern.DOFade(0.0f, 0.35f);
            }
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip survives; clearing destroing lets it be targeted again.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            bool collected = false;

            matching = true;

            CollectLevelLogic collectLogic = SessionAssistant.logic;
            if (collectLogic.Collect(new CollectItemData
            {
                id = chip.id,
                item = this.transform,
                bornPos = this.transform.position,

                upScale = 0.7F,
                chip = chip,

                concreteSpriteRenderer = concreteSpriteRenderer
            }))
            {
                collected = true;
                // A collected chip is removed from its slot at once, before the despawn below.
                chip.collapseToPowerup = false;
                matching = false;
                chip.ParentRemove();
            }
            else
            {
                AudioAssistant.Shot("ChipCrush", 0.7f);
            }

            if (collected)
            {
                Despawn();
                PlayCrushEffect();
            }
            else
            {
                yield return StartCoroutine(DestroyChipNowRoutine());
            }
        }

        /// <summary>
        /// The slot is freed 0.1 s into the destroy animation, while the chip stays visible until
        /// the animation stops playing, then returns to the pool.
        /// </summary>
        IEnumerator DestroyChipNowRoutine()
        {
            // Animation for destroy chip
            chip.animController.Play("DestroyAnim");

            PlayCrushEffect();

            yield return new WaitForSeconds(0.1f);

            matching = false;
            chip.ParentRemove();

            WaitWhile wait_anim = new WaitWhile(() => chip.animController.isPlaying);

            yield return wait_anim;

            Despawn();
        }

        void PlayCrushEffect()
        {
            // Crush effects are looked up by chip.id; an id with no matching pool gets no effect,
            // and a spawn failure is only logged by its stack trace.
            if (chip.id < PoolManager.Instance.BerryCrushEffect_Pools.Count)
            {
                try
                {
                    EffectBase effect = (EffectBase)PoolManager.Instance.BerryCrushEffect_Pools[chip.id].GetObject().Spawn(parent: null, pos: transform.position);
                }
                catch (Exception exc)
                {
                    Debug.Log(exc.StackTrace);
                }
            }
        }
    }
}
