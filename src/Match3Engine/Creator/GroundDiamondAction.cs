/*
 * Marks the level changed and toggles a ground diamond without checking the slot.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class GroundDiamondAction : BaseCreatorAction
    {
        public override void DoAction(CreatorSlot slot)
        {
			CreatorFieldAssistant.main.Ischanged = true;
			slot.AddOrRemoveGroundDiamond();
        }
    }
}
