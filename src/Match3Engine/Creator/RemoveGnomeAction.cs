using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Clears the hidden object without marking the level changed.
    /// </summary>
    public class RemoveGnomeAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            slot.RemoveHiddenObject();
        }
    }
}
