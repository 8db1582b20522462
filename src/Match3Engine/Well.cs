/*
 * A board block whose chip slots and level sprites start hidden and which releases its chips once
 * its levels are used up. Initialize turns off gravity, gives every chip slot sprites[0] and hides
 * the slots and all level sprites. Each TryCrush, at most once per SessionAssistant.EventCount
 * value, lowers level and shows level sprites only for the levels left. The final hit activates
 * the slots, calls ApplyChipConvertWell and schedules Restore after 0.8 seconds.
 */
using UnityEngine;

namespace Match3Engine
{
  public class Well : Block
  {
    public int Id;
    public Sprite[] chipSprites;
    public Transform[] chipSlots;
    public SpriteRenderer[] levelSprites;

    private void Awake() => FieldAssistant.main.CacheItem((Block) this);

    private void OnDestroy() => FieldAssistant.main.RemoveCachedItem((Block) this);

    public override void Initialize()
    {
      this.slot.gravity = false;
      this.eventCountBorn = SessionAssistant.EventCount;
      foreach (Transform chipSlot in this.chipSlots)
      {
        chipSlot.GetComponent<SpriteRenderer>().sprite = this.sprites[0];
        chipSlot.gameObject.active  = false;
      }
      
      for (int i = 0; i < levelSprites.Length; i++)
        levelSprites[i].enabled = false;
    }

    public override void TryCrush()
    {
      if (this.eventCountBorn == SessionAssistant.EventCount)
        return;
      this.eventCountBorn = SessionAssistant.EventCount;
      if (this.level <= 0)
        return;
      MonoSingleton<PoolManager>.Instance.LockCrushEffect_Pool.GetObject().Spawn
        ((Transform) null, this.transform.position);
      AudioAssistant.Shot("LockCrush", 0.5f);
      --this.level;
      if (this.level <= 0)
      {
        this.level = 0;
        foreach (Transform slot in this.chipSlots)
           { 
               // Slots hidden by Initialize are activated and made transparent before
               // ApplyChipConvertWell; Restore later turns them white, and they stay active after
               // that.
               slot.gameObject.active = true;
               slot.GetComponent<SpriteRenderer>().color = Color.clear;
        }
        for (int i = 0; i < levelSprites.Length; i++)
          levelSprites[i].enabled = false;
        
        if (ResourceManager.GetGeneralSettings().DebugMode) 
        {
            Debug.Log(chipSlots.Length);
        }
        BoostManager.ApplyChipConvertWell(this.chipSlots, this.slot.x, this.slot.y, this.Id, 5);
        InvokeHelper.Invoke(new System.Action(this.Restore), 0.8f);
      }
      else
      {
        for (int i = 0; i < levelSprites.Length; i++)
        {
            
            
            // Level sprites below index level stay shown; e.g. level 1 shows index 0 only.
            if (i > level-1)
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

    protected virtual void Restore()
    {
      // Resets to 3 levels with all level sprites shown, unlike Initialize, which hides them.
      this.level = 3;
      foreach (SpriteRenderer levelSprite in this.levelSprites)
        levelSprite.enabled = true;
      foreach (Transform slot in this.chipSlots)
        slot.GetComponent<SpriteRenderer>().color = Color.white;
    }
  }
}
