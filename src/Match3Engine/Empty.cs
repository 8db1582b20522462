using UnityEngine;

namespace Match3Engine
{
	/// <summary>
	/// Пустышка, которая помещается в ячейку в начале игры.
	/// Применяется для быстрого доступа к полю слотов, позволяет кэширование конкретного предмета.
	/// </summary>
	public class Empty : ChipBehaviour
	{
		private Chip chip;
        /// <summary>
        /// Locks every chip action so the filler never swaps, matches, falls, is replaced or
        /// destroyed, and registers it in the field cache for fast lookup.
        /// </summary>
        private void Awake()
        {
            chip = GetComponent<Chip>();
            chip.chipType = "Empty";
            chip.lockSwap = true;
            chip.lockDestroy = true;
            chip.lockMatch = true;
            chip.lockGravity = true;
            chip.lockReplace = true;
            

            FieldAssistant.main.CacheItem(this);
        }
        /// <summary>
        /// Unregisters from the cache so it holds no destroyed fillers.
        /// </summary>
        private void OnDestroy()
        {
            FieldAssistant.main.RemoveCachedItem(this);
        }

		public override Chip GetChip()
		{
            return chip;
		}
    }
}
