namespace Match3Engine.Creator
{
    /// <summary>
    /// Flips the slot's passable state on each click.
    /// </summary>
    public class PassableAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
			slot.SetPassable(!slot.passable);
        }
    }
}
