using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// Toggles an occupant on slots that exist and are neither passable nor conveyor.
    /// </summary>
    public class OccupantAction : BaseCreatorAction
    {
		public override void DoAction(CreatorSlot slot)
        {
            if (!slot.exist || slot.passable || slot.hasTransporter)
            {
                return;
            }

            CreatorFieldAssistant.main.Ischanged = true;
			slot.AddOrRemoveOccupant();
        }
    }
}
