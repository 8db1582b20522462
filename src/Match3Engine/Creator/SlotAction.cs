/*
 * Sets, clears or flips whether an editor slot exists through CreatorSlot.SetExist, marking the
 * level as changed first.
 */
namespace Match3Engine.Creator
{
    public class SlotAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public SlotAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    {
                        // Toggle inverts the slot's current exist flag.
                        slot.SetExist(!slot.exist);
                        break;
                    }
                case CreatorActionType.Add:
                    {
                        slot.SetExist(true);
                        break;
                    }
                case CreatorActionType.Remove:
                    {
                        slot.SetExist(false);
                        break;
                    }
            }
        }
    }
}
