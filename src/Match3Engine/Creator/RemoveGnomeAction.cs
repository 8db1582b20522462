using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Clears the hidden object and marks the level changed.
    /// </summary>
    public class RemoveGnomeAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            slot.RemoveHiddenObject();
        }
    }
}
