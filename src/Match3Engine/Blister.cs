using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// A blister over a cell: like a lock of power one, it holds the chip until a match in the
    /// cell or an explosion bursts it, which counts toward the blister goal (target 26).
    /// </summary>
    public class Blister : MonoBehaviour
    {
        public const int TargetId = 26;

        public Slot slot;
        private int _eventCountBorn = -1;

        public void Initialize()
        {
            _eventCountBorn = SessionAssistant.EventCount;
            if (!slot)
                return;
            slot.locked = true;
            var chip = slot.GetChip();
            if (chip)
                chip.lockGravity = true;
        }

        public void Crush()
        {
            if (_eventCountBorn == SessionAssistant.EventCount)
                return;
            _eventCountBorn = SessionAssistant.EventCount;
            AudioAssistant.Shot("BlisterCrush", 0.5f);
            if (slot)
            {
                var chip = slot.GetChip();
                if (chip)
                    chip.lockGravity = false;
                slot.locked = slot.GetLock() != null;
                slot.SetBlister(null);
            }
            if (SessionAssistant.logic)
                SessionAssistant.logic.Collect(new CollectItemData { id = TargetId, item = transform, bornPos = transform.position, canFlyChip = false });
            Destroy(gameObject);
        }
    }
}
