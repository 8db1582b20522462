/*
 * Pairs a positive portal with a negative one on the editor field by giving both the same number
 * with opposite signs. The action instance keeps the pairing state between clicks: Connected holds
 * the first portal picked and portalType its sign. The first click on an unpaired portal takes a
 * new key from CreatorFieldAssistant.main.portalsKey. A click on an unpaired portal of the other
 * sign closes the pair, links both Connected fields and resets the state. Each id is written to
 * the portals grid and shown on the portal's TextMeshPro label.
 */
using UnityEngine;
using TMPro;

namespace Match3Engine.Creator
{
    public class PortalConnections : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        /// <summary>
        /// First half of the pair being built; null when no pair is in progress.
        /// </summary>
        public Portal Connected;

        /// <summary>
        /// Sign of the portal that started the pair: positive, negative, or 0 when idle.
        /// </summary>
        public int portalType;

        public override void DoAction(CreatorSlot slot)
        {
            CreatorFieldAssistant.main.Ischanged = true;
            Slot slotVal = slot.Slot;
            int hasPortal = FieldAssistant.main.field.portals[slot.Slot.x, slot.Slot.y];

            // Cells without a portal are ignored, though Ischanged has already been set.
            if (hasPortal == 0)
                return;

            Portal curr = slotVal.GetComponentInChildren<Portal>();
            // Portals that are already paired are left alone.
            if (curr.Connected != null)
                return;

            // When idle, the clicked portal's id fixes the direction of the pair.
            if (portalType == 0 && Connected == null && curr.Connected == null)
            {
                portalType = curr.id;
            }

            if (portalType > 0) // Positive portals create connection
            {
                // A second same-sign click while a pair is pending matches neither branch and
                // changes nothing.
                if (curr.id > 0 && Connected == null)
                {
                    // Worked example: with portalsKey at 2 it becomes 3 and this portal gets id 3.
                    CreatorFieldAssistant.main.portalsKey++;

                    curr.id = CreatorFieldAssistant.main.portalsKey;
                    FieldAssistant.main.field.portals[slotVal.x, slotVal.y] = curr.id;

                    Connected = curr;

                    TextMeshPro text = curr.gameObject.GetComponentInChildren<TextMeshPro>();
                    text.text = curr.id.ToString();

                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.Log("First portal " + curr.id);
                }
                else if (curr.id < 0 && Connected != null)
                {
                    // The key is not incremented here, so the partner gets the negative of the
                    // same key, e.g. -3.
                    curr.id = -CreatorFieldAssistant.main.portalsKey;
                    FieldAssistant.main.field.portals[slotVal.x, slotVal.y] = curr.id;

                    curr.Connected = Connected;
                    Connected.Connected = curr;

                    // Clearing both fields lets the next click start a new pair.
                    Connected = null;
                    portalType = 0;

                    TextMeshPro text = curr.gameObject.GetComponentInChildren<TextMeshPro>();
                    text.text = curr.id.ToString();

                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.Log("Second portal " + curr.id);
                }
            }
            else if (portalType < 0)
            {
                if (curr.id < 0 && Connected == null)
                {
                    // Mirrors the positive case: the first negative portal takes the new key with
                    // a minus sign.
                    CreatorFieldAssistant.main.portalsKey++;

                    curr.id = -CreatorFieldAssistant.main.portalsKey;
                    FieldAssistant.main.field.portals[slotVal.x, slotVal.y] = curr.id;

                    Connected = curr;

                    TextMeshPro text = curr.gameObject.GetComponentInChildren<TextMeshPro>();
                    text.text = curr.id.ToString();

                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.Log("First portal " + curr.id);
                }
                else if (curr.id > 0 && Connected != null)
                {
                    // The positive partner takes the same key without the sign.
                    curr.id = CreatorFieldAssistant.main.portalsKey;
                    FieldAssistant.main.field.portals[slotVal.x, slotVal.y] = curr.id;

                    curr.Connected = Connected;
                    Connected.Connected = curr;

                    Connected = null;
                    portalType = 0;

                    TextMeshPro text = curr.gameObject.GetComponentInChildren<TextMeshPro>();
                    text.text = curr.id.ToString();

                    if (ResourceManager.GetGeneralSettings().DebugMode2)
                        Debug.Log("Second portal " + curr.id);
                }
            }
        }
    }
}
