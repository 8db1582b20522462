using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// A lock over a cell's chip: the chip cannot be tapped, fall or be replaced; each match in the
    /// cell, explosion or honey destroyed beside it takes one of its power, at most one per
    /// session event. The last hit frees the chip and counts toward the lock goal (target 30).
    /// </summary>
    public class Lock : MonoBehaviour
    {
        public const int TargetId = 30;

        public Slot slot;
        public int power = 1;
        public int MaxPower = 4;
        protected int eventCountBorn = -1;

        public virtual void Initialize()
        {
            if (!slot)
                return;
            slot.locked = true;
            var chip = slot.GetChip();
            if (chip)
            {
                chip.lockGravity = true;
                chip.lockReplace = true;
            }
        }

        public void SetLockPower(int newPower)
        {
            power = Mathf.Clamp(newPower, 0, MaxPower);
        }

        public void ProcessHoneyDestroy()
        {
            Crush();
        }

        public virtual void Crush()
        {
            if (power <= 0 || eventCountBorn == SessionAssistant.EventCount)
                return;
            eventCountBorn = SessionAssistant.EventCount;
            power--;
            AudioAssistant.Shot("LockCrush", 0.5f);
            if (power > 0)
                return;
            Release();
            if (SessionAssistant.logic)
                SessionAssistant.logic.Collect(new CollectItemData { id = TargetId, item = transform, bornPos = transform.position, canFlyChip = false });
            Destroy(gameObject);
        }

        protected virtual void Release()
        {
            if (!slot)
                return;
            var chip = slot.GetChip();
            if (chip)
            {
                chip.lockGravity = false;
                chip.lockReplace = false;
            }
            slot.locked = false;
            slot.SetLock(null);
        }
    }
}
