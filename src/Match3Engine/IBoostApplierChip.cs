/*
 * Chip tied to a booster that reacts to selection and its cancel and applies the boost on a slot.
 */
namespace Match3Engine
{
	public interface IBoostApplierChip
	{
		BoosterType GetConnectedBooster();
		void HandleSelection();
		void HandleCancelSelection();
		bool ApplyBoostOnSlot(Slot slot, bool needWasteMove = true);
	}
}
