/*
 * Breakable block with several levels. It registers in FieldAssistant's cache for its lifetime.
 * Explosions always try a crush; adjacent matches try only at level 1 or below. TryCrush lowers
 * the level at most once per session event, mirrors it into the field's block grid, and spawns a
 * crush effect. At level 0 it reopens gravity and offers itself to the level's collect logic.
 * Otherwise it advances the animator state.
 */
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine;

namespace Match3Engine
{
    public class Stone : Block
    {
        void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }
        public override bool ProcessExplodeIn()
        {
            // An already destroyed stone reports the explosion as not handled.
            if (destroyed)
                return false;
            TryCrush();
            return true;
        }

        public override bool ProcessMatchNear(Chip near)
        {
            // Near matches only affect a stone of level 1 or below.
            if (level > 1)
                return false;
            TryCrush();
            return true;
        }

        public override void TryCrush()
        {
            if (level <= 0)
            {
                return;
            }
            else if (eventCountBorn == SessionAssistant.EventCount)
                return;

            eventCountBorn = SessionAssistant.EventCount;
            FieldAssistant.main.field.blocks[slot.x, slot.y] = --level;
            // Effect pool 0 is used for intermediate crushes and pool 1 for the final one.
            MonoSingleton<PoolManager>.Instance.StoneCrushEffect_Pool[level != 0 ? 0 : 1].GetObject().Spawn(null, transform.position);

            if (level == 0)
            {
                // last crush
                slot.gravity = true;
                destroyed = true;

                CollectLevelLogic logic = SessionAssistant.logic;
                CollectItemData item = new CollectItemData
                {
                    id = (int)Constants.ChipType.Stone,
                    item = this.transform,
                    bornPos = transform.position,
                    concreteSpriteRenderer = this.concreteSpriteRenderer,
                    canFlyChip = false
                };

                // When the collect logic accepts the stone it is destroyed at once. Otherwise it
                // fades out and is destroyed after the clip's length.
                if (logic.Collect(item))
                {
                    Destroy(this.gameObject);
                    AudioAssistant.Shot("StoneCrush", 2);
                }
                else
                {
                    Animation animation = this.GetComponent<Animation>();
                    animation.Play("FadeOutAnim");
                    Destroy(this.gameObject, animation.GetClip("FadeOutAnim").length);
                    AudioAssistant.Shot("ChipCrush", 0.5f);
                }                
            }
            else
            {
                AudioAssistant.Shot("StoneCrush", 2);
                // The state counts crushes done. With maxStatesCount 3 and the level falling from
                // 3 to 2, the trigger is "State1".
                int state = maxStatesCount - level;

                stateAnimator.SetTrigger("State" + state);
                stateAnimator.SetTrigger("State" + state);
                
                return;
            }
        }
    }
}
