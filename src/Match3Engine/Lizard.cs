/*
 * Lizard chip that cannot be swapped and is kept in FieldAssistant's item cache while it is live,
 * whether it was just created or taken from the pool. When its chip is destroyed, it offers itself
 * to the level's collect logic. If accepted, it leaves its slot and returns to the pool; if
 * refused, it plays a sound and stays on the board. PlayAnim and StopAnim only set the _animate
 * flag.
 */
using UnityEngine;
using System.Collections;
using DG.Tweening;
using EventBus;
using Spine.Unity;

namespace Match3Engine
{
    public class Lizard : ChipBehaviour
    {
        public SpriteRenderer Sr;

        public Sprite[] sprites;
        public Sprite[] frames;

        Chip chip;

        int _frameNum = 0;
        int _framesCount = 0;
        float _timeline = 0;
        bool _animate = false;

        void Awake()
        {
            if (!Sr)
            {
                Sr = GetComponentInChildren<SpriteRenderer>();
            }
            // Frame count cached once from the frames array assigned in the inspector.
            _framesCount = frames.Length;
            chip = GetComponent<Chip>();
            chip.chipType = "Lizard";
            chip.lockReplace = true;
            // Cache membership is mirrored: Awake and OnPoolExit add, OnDestroy and OnPoolEnter
            // remove.
            FieldAssistant.main.CacheItem(this);

            chip.DestroyChipAction += () =>
            {
                StartCoroutine(DestroyChipFunction());
            };
        }

        void OnDestroy()
        {
            matching = false;
            FieldAssistant.main.RemoveCachedItem(this);
        }

        void Update()
        {
        }

        public override Chip GetChip()
        {
            return (chip);
        }

        public void PlayAnim()
        {
            _animate = true;
        }

        public void StopAnim()
        {
            _animate = false;
        }

        IEnumerator DestroyChipFunction()
        {


            matching = true;

            CollectLevelLogic collectLogic = SessionAssistant.logic;
            // Collect reports whether the level took the item; the id is the fixed value 15 for
            // every lizard rather than chip.id.
            if (collectLogic.Collect(new CollectItemData
            {
                id = 15,
                item = this.transform,
                bornPos = this.transform.position,

                upScale = 0.7F
            }))
            {
                chip.collapseToPowerup = false;
                matching = false;
                chip.ParentRemove();

                Despawn();
                yield break;
            }
            else
            {
                AudioAssistant.Shot("JamBottom", 0.5f);

                if (ResourceManager.GetGeneralSettings().DebugMode)
                    Debug.Log("<color=red>Error - Not Collect Lizard!</color>");
            }

            // On refusal matching is reset so the lizard remains an idle chip in its slot.
            matching = false;
        }

        public override void OnPoolEnter()
        {
            base.OnPoolEnter();
            matching = false;
            chip.animController.Stop();
            // Cancels a destroy coroutine still waiting on collection before the object is pooled.
            StopAllCoroutines();
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void OnPoolExit()
        {
            base.OnPoolExit();
            chip.lockReplace = true;
            chip.animController.Play("FadeInAnim");

            FieldAssistant.main.CacheItem(this);
        }
    }
}
