/*
 * Implements a nut chip that cannot be matched or replaced but can be destroyed. Awake hooks the
 * chip's destroy action to a coroutine that first asks the level logic to collect it. If
 * collection succeeds, the nut spawns a crush effect and is destroyed at once. Otherwise it plays
 * its destroy animation together with the same effect and returns to the pool after the animation
 * ends. Pool entry and exit keep the field's acorn list current.
 */
using Match3Engine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    public class Acorn : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public int LockPower;

        public Chip chip;

        public Sprite[] sprites; //Спрайты пробковых пулек

        void Awake()
        {
            if (!Sr) Sr = GetComponentInChildren<SpriteRenderer>();

            chip = GetComponent<Chip>();
            // Friable with match and replace locked, so the nut is removed only through its
            // destroy action, which the engine invokes.
            chip.chipType = "Nut";
            chip.friable = true;
            chip.lockMatch = true;
            chip.lockReplace = true;

            FieldAssistant.main.CacheItem(this);

            chip.DestroyChipAction += () => { StartCoroutine(DestroyChipFunction()); };
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override Chip GetChip()
        {
            return chip;
        }

        IEnumerator DestroyChipFunction()
        {
            // A destroy-locked chip cancels the pending destroy by clearing destroing, so the nut
            // stays in its slot.
            if (chip.lockDestroy)
            {
                chip.destroing = false;
                yield break;
            }

            matching = true;

            var cLogic = SessionAssistant.logic;
            var crushData = new CollectItemData
            {
                id = chip.id,
                item = transform,
                bornPos = transform.position,
                upScale = 0.7f,
                concreteSpriteRenderer = concreteSpriteRenderer,
                canFlyChip = false
            };
            if (cLogic.Collect(crushData))
            {
                matching = false;

                // The chip is detached from its slot before the object is destroyed, so the slot
                // is free again.
                chip.ParentRemove();
                PoolManager.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position); //Эффект взрыва пробки
                // The collected nut is destroyed outright rather than returned to the pool.
                Destroy(gameObject); //Уничтожаем пробкувое ядро

                AudioAssistant.Shot("AcornCrush", 0.5f);

                yield break;
            }

            AudioAssistant.Shot("AcornCrush", 0.5f);
            yield return StartCoroutine(DestroyChipNowRoutine());
        }

        IEnumerator DestroyChipNowRoutine()
        {
            // The fallback animation path plays the animation, removes the chip after 0.1s and
            // despawns only once the animation stops.
            chip.animController.Play("DestroyAnim");

            EffectBase effect = PoolManager.Instance.BerryCrushEffect_Pools[6].GetObject().Spawn(null, transform.position);

            yield return new WaitForSeconds(0.1f);
            matching = false;
            chip.ParentRemove();

            var wait_anim = new WaitWhile(() => chip.animController.isPlaying);
            yield return wait_anim;

            Despawn();
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();

            matching = false;
            chip.animController.Stop();
            // Keeps allAcorns in step with the pool: a nut leaves the list on entering the pool
            // and rejoins on exit.
            FieldAssistant.main.allAcorns.Remove(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();

            chip.animController.Play("FadeInAnim");
            chip.friable = true;
            chip.lockMatch = true;
            chip.lockReplace = true;
            FieldAssistant.main.allAcorns.Add(this);
        }
    }
}
