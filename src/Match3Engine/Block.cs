using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Base of the obstacles that take a whole cell (stone, bottle, flowerbed, well, egg, lawn
    /// mower): level is the hits left, and a match beside it, an explosion or a booster takes one
    /// level, at most one per session event.
    /// </summary>
    public abstract class Block : MonoBehaviour
    {
        public Slot slot;
        public int level = 1;
        public int color;
        public Sprite[] sprites = new Sprite[0];
        public SpriteRenderer sr;
        public SpriteRenderer concreteSpriteRenderer;
        public Animator stateAnimator;
        public int maxStatesCount = 3;
        [HideInInspector] public bool destroyed;
        [HideInInspector] public int eventCountBorn = -1;

        public virtual void Initialize()
        {
            if (!sr)
                sr = GetComponent<SpriteRenderer>();
            if (slot)
                slot.gravity = false;
            eventCountBorn = SessionAssistant.EventCount;
        }

        public abstract void TryCrush();

        public virtual bool ProcessExplodeIn()
        {
            if (destroyed)
                return false;
            TryCrush();
            return true;
        }

        public virtual bool ProcessMatchNear(Chip near)
        {
            if (destroyed)
                return false;
            TryCrush();
            return true;
        }

        public virtual bool ProcessBooster(BoosterType booster)
        {
            return ProcessExplodeIn();
        }

        public virtual void OnClick()
        {
        }
    }
}
