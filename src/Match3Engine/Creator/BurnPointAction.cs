/*
 * Marks or unmarks a burn point on an existing, non-passable editor slot, choosing between adding,
 * removing or flipping the flag from creatorActionType. The slot's isBurnPoint flag is always set
 * before its burn point object is created or destroyed.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class BurnPointAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public BurnPointAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            // Missing or passable slots are skipped before Ischanged is set, so clicking them does
            // not mark the level as changed.
            if (!slot.exist || slot.passable)
                return;

            CreatorFieldAssistant.main.Ischanged = true;

            switch (creatorActionType)
            {
                case CreatorActionType.Add:
                    slot.isBurnPoint = true;
                    slot.CreateBurnPoint();
                    break;

                case CreatorActionType.Remove:
                    slot.isBurnPoint = false;
                    slot.DestroyBurnPoint();
                    break;

                case CreatorActionType.Toggle:
                    {
                        slot.isBurnPoint = !slot.isBurnPoint;

                        // Turning the flag on calls DestroyBurnPoint before CreateBurnPoint, while
                        // Add only creates.
                        if (slot.isBurnPoint)
                        {
                            slot.DestroyBurnPoint();
                            slot.CreateBurnPoint();
                        }
                        else
                        {
                            slot.DestroyBurnPoint();
                        }
                        break;
                    }
            }
        }
    }
}
