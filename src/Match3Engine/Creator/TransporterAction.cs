/*
 * Places and removes transporter objects on editor slots, keeping the field's transporters grid,
 * FieldAssistant.main.allTransporters and the drawn transporter lines in step. DoAction filters
 * out missing, passable or immovable-holding slots, then maps Toggle, Add or Remove onto
 * SetTransporter. Removing a transporter that belongs to a line deletes every segment of that line
 * across the grid and resets its step counter. After any real change, every transporter in the
 * list is initialized again.
 */
using UnityEngine;

namespace Match3Engine.Creator
{
    public class TransporterAction : BaseCreatorAction
    {
        public CreatorActionType creatorActionType;

        public TransporterAction() { }

        public override void DoAction(CreatorSlot slot)
        {
            // Rejected slots return before Ischanged is set.
            if (!slot.exist || slot.passable || slot.HasImmovable())
                return;

            int hasTransporter = FieldAssistant.main.GetTransporters(slot.Slot.x, slot.Slot.y);

            CreatorFieldAssistant.main.Ischanged = true;
            switch (creatorActionType)
            {
                case CreatorActionType.Toggle:
                    {
                        Debug.Log("Toogle action, hasTransporter " + hasTransporter + " ");
                        // Toggle adds when the value is zero or below, and removes otherwise.
                        SetTransporter(hasTransporter <= 0, slot);
                        break;
                    }
                case CreatorActionType.Add:
                    {
                        Debug.Log("Add action");
                        SetTransporter(true, slot);
                        break;
                    }
                case CreatorActionType.Remove:
                    {
                        Debug.Log("Remove action");
                        SetTransporter(false, slot);
                        break;
                    }
            }
        }

        public void SetTransporter(bool value, CreatorSlot slot)
        {
            Slot slotVal = slot.Slot;
            Field f = FieldAssistant.main.field;

            int hasTransporter = f.GetTransporters(slot.Slot.x, slot.Slot.y);

            Debug.Log("Set transporter,  value" + value + ", hasTransporter " + hasTransporter + " ");

            // The flag follows the request even on the early returns below, when the grid already
            // matches.
            slot.hasTransporter = value;

            if (value)
            {
                // An existing transporter is not duplicated, and the reinitialization loop is
                // skipped.
                if (hasTransporter > 0)
                    return;

                // Grid value 1 marks presence; TransporterLine treats any value above zero as a
                // transporter.
                f.transporters[slotVal.x, slotVal.y] = 1;

                GameObject obj = ContentAssistant.main.GetItem("Transporter");
                obj.transform.position = slotVal.transform.position;
                obj.name = "Transporter_" + slotVal.x + "x" + slotVal.y;
                obj.transform.parent = slotVal.transform;

                Transporter trans = obj.GetComponent<Transporter>();
                Debug.Log("Slot" + slotVal);
                trans.slot = slotVal;

                // Listing it lets the loop at the end and any later removal find it.
                FieldAssistant.main.allTransporters.Add(trans);
            }
            else
            {
                if (hasTransporter <= 0)
                    return;

                CreatorFieldAssistant.TransportLine[,] transpLines = CreatorFieldAssistant.main.transporterLines;
                // Id of the line passing through this cell; 0 means it is in no line.
                var transpLineId = transpLines[slotVal.x, slotVal.y].id;

                if (transpLineId > 0)
                {
                    if ((transpLineId - 1) >= 0)
                    {
                        // Resets this line's step counter, so a line redrawn with this id numbers
                        // its segments from 1 again.
                        TransporterLinesCore.Init.LineIdSteps[transpLineId - 1] = 0;
                    }

                    // A line spans many slots, so the whole grid is scanned and every cell with
                    // the same id is freed and has its segment destroyed, not just this one.
                    for (int i = 0; i < f.width; i++)
                    {
                        for (int j = 0; j < f.height; j++)
                        {
                            if (transpLines[i, j].id == transpLineId)
                            {
                                Slot tempSlot = transpLines[i, j].slot;

                                CreatorTransporterLine transLine = tempSlot.GetComponentInChildren<CreatorTransporterLine>();
                                // An all-zero entry frees the cell, which is what
                                // TransporterLineClearWay checks for.
                                transpLines[i, j] = new CreatorFieldAssistant.TransportLine(0, 0, null, false);
                                GameObject.Destroy(transLine.gameObject);
                            }
                        }
                    }
                }

                f.transporters[slotVal.x, slotVal.y] = 0;

                Transporter transp = slotVal.GetComponentInChildren<Transporter>();
                // Removed from the list before it is destroyed, so the loop below does not
                // initialize it.
                FieldAssistant.main.allTransporters.Remove(transp);
                if (transp)
                    GameObject.Destroy(transp.gameObject);
            }

            // Runs only after an actual add or remove, because every no-op path returns earlier.
            foreach (Transporter trans in FieldAssistant.main.allTransporters)
            {
                trans.Initialize();
            }
        }
    }
}
