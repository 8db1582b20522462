
/*
 * Marks the level changed and toggles a flowerbed on the slot using the configured chip type,
 * without checking the slot.
 */
namespace Match3Engine.Creator
{
    public class FlowerbedAction : BaseCreatorAction
    {
        public Constants.SimpleChipType chipType;

        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
            slot.AddOrRemoveFlowerbed((int)chipType);
        }
    }
}
