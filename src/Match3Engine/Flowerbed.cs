/*
 * A board block with three levels that converts its chip slots through BoostManager once all
 * levels are used up, then refills itself. Initialize turns off gravity on its slot, gives each
 * chip slot sprites[Id] and calls Restore, which sets level to 3. TryCrush acts at most once per
 * SessionAssistant.EventCount value and spends one level. On the last level it hides the chips,
 * calls ApplyChipConvert and schedules Restore after 0.8 seconds. typeFlowerbed picks how
 * levelSprites show progress: DisActiveRopes hides them as levels drop, while ActiveRopes reveals
 * them.
 */
using UnityEngine;

namespace Match3Engine
{
    public class Flowerbed : Block
    {
        public int Id;
        public Sprite[] chipSprites;
        public Transform[] chipSlots;
        
        public Flowerbed.TypeFlowerBed typeFlowerbed;
        
        public SpriteRenderer[] levelSprites;

        private void Awake()
        {
            FieldAssistant.main.CacheItem(this);
        }

        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

        public override void Initialize()
        {
            this.slot.gravity = false;
            // Recording the current event count here makes a TryCrush in the same event as
            // creation do nothing.
            this.eventCountBorn = SessionAssistant.EventCount;
            foreach(var chipSlot in chipSlots)
            {
                chipSlot.GetComponent<SpriteRenderer>().sprite = sprites[Id];
            }
            Restore();
        }

        public override void TryCrush()
        {

            if (typeFlowerbed == TypeFlowerBed.DisActiveRopes)
            {
                if (this.eventCountBorn == SessionAssistant.EventCount)
                    return;
                this.eventCountBorn = SessionAssistant.EventCount;
                // Level stays 0 from the final hit until the delayed Restore, so hits in that
                // window do nothing.
                if (level <= 0)
                    return;
                MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn
                    ((Transform)null, this.transform.position);
                AudioAssistant.Shot("LockCrush", 0.5f);
                --this.level;
                if (this.level <= 0)
                {
                    this.level = 0;
                    foreach (Transform slot in chipSlots)
                        slot.GetComponent<SpriteRenderer>().color = Color.clear;
                    for (int i = 0; i < levelSprites.Length; i++)
                        levelSprites[i].enabled = false;

                    BoostManager.ApplyChipConvert(chipSlots, this.slot.x, this.slot.y, this.Id, 5);
                    InvokeHelper.Invoke(new System.Action(this.Restore), 0.8f);
                }
                else
                {
                    for (int i = 0; i < levelSprites.Length; i++)
                    {


                        // Keeps the first level sprites shown and hides the rest; e.g. level 2
                        // shows indices 0 and 1 and hides 2.
                        if (i > level - 1)
                        {
                            levelSprites[i].enabled = false;
                        }
                        else
                        {
                            levelSprites[i].enabled = true;
                        }
                    }

                }
            }
            else if (typeFlowerbed == TypeFlowerBed.ActiveRopes)
            {
                if (this.eventCountBorn == SessionAssistant.EventCount)
                    return;
                this.eventCountBorn = SessionAssistant.EventCount;
                if (level <= 0)
                    return;
                MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn
                    ((Transform)null, this.transform.position);
                AudioAssistant.Shot("LockCrush", 0.5f);
                --this.level;
                if (this.level <= 0)
                {
                    this.level = 0;
                    foreach (Transform slot in chipSlots)
                        slot.GetComponent<SpriteRenderer>().color = Color.clear;
                    // Unlike the other mode, all level sprites are shown on the last hit; Restore
                    // hides them again.
                    for (int i = 0; i < levelSprites.Length; i++)
                        levelSprites[i].enabled = true;

                    BoostManager.ApplyChipConvert(chipSlots, this.slot.x, this.slot.y, this.Id, 5);
                    InvokeHelper.Invoke(new System.Action(this.Restore), 0.8f);
                }
                else
                {
                    // Reveals one sprite per hit counting down: the first hit leaves level 2 and
                    // shows index 2, the second shows index 1.
                    levelSprites[this.level].enabled = true;
                }
            }
        }

        protected virtual void Restore()
        {
            this.level = 3;

            if (typeFlowerbed == TypeFlowerBed.DisActiveRopes)
            {
                foreach (SpriteRenderer sprite in levelSprites)
                    sprite.enabled = true;
            }
            else if(typeFlowerbed == TypeFlowerBed.ActiveRopes)
            {
                foreach (SpriteRenderer sprite in levelSprites)
                    sprite.enabled = false;
            }

            // Undoes the Color.clear set on the final hit so the chips appear again.
            foreach (Transform slot in this.chipSlots)
                slot.GetComponent<SpriteRenderer>().color = Color.white;
        }

        public enum TypeFlowerBed
        {
            DisActiveRopes,
            ActiveRopes,
        }
    }
}
