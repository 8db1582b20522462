using System.Linq;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Lizards of a level: the goal counts NeedCollectCount lizards led out through the bottom,
    /// and the level fails when a lizard reaches the top row. The ReturnLizards goods move every
    /// lizard down.
    /// </summary>
    public class LizardMiniLogic : LevelMiniLogic
    {
        public int NeedCollectCount { get; private set; }

        public override void Initialize(Match3Level.FieldData fd)
        {
            base.Initialize(fd);
            NeedCollectCount = fd.jellyfishOptions != null ? fd.jellyfishOptions.squidLevelTarget : 0;
        }

        private void Update()
        {
            if (!_playing || _failed || FieldAssistant.main == null || FieldAssistant.height == 0)
                return;
            if (FieldAssistant.main.GetCachedItems(typeof(Lizard)).Any(IsAtTop))
                _failed = true;
        }

        private static bool IsAtTop(MonoBehaviour m)
        {
            var chip = m ? m.GetComponent<Chip>() : null;
            return chip && chip.parentSlot && chip.parentSlot.slot.y == FieldAssistant.height - 1;
        }

        /// <summary>
        /// Each lizard changes places with the chip up to count cells below it, lowest first.
        /// </summary>
        public void MoveLizardsDown(int count)
        {
            var chips = FieldAssistant.main.GetCachedItems(typeof(Lizard)).Select(m => m.GetComponent<Chip>())
                .Where(c => c && c.parentSlot).OrderBy(c => c.parentSlot.slot.y).ToList();
            foreach (var chip in chips)
            {
                var from = chip.parentSlot.slot;
                Slot to = null;
                for (int i = 1; i <= count; i++)
                {
                    var s = FieldAssistant.main.GetSlot(from.x, from.y - i);
                    if (!s || s.GetBlock() || s.GetLock())
                        break;
                    to = s;
                }
                if (!to)
                    continue;
                var other = to.GetChip();
                to.SetChip(chip);
                if (other)
                    from.SetChip(other);
            }
            _failed = false;
        }
    }
}
