/*
 * Marks the level changed and adds a hidden object of the configured type to the slot.
 */
namespace Match3Engine.Creator
{
    public class GnomeAction : BaseCreatorAction
    {
		public int type = 1;
        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
            slot.AddHiddenObject(type);
        }
    }
}
