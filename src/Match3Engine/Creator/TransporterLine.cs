/*
 * Editor tool that lays a straight transporter line between two slots holding transporters. Clicks
 * on such slots fill StartPoint and then FinishPoint. Once both are set, the direction comes from
 * the coordinate they share, TransporterLineClearWay checks the path, and the line is drawn by
 * instantiating start, middle and final segment prefabs under each slot's transform. Each segment
 * takes the next step number for this LineId from TransporterLinesCore.Init.LineIdSteps and is
 * recorded in CreatorFieldAssistant.main.transporterLines. Later clicks and TransporterAction read
 * that grid to stop overlaps and to delete whole lines.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Match3Engine.Creator
{
    public class TransporterLine : BaseCreatorAction
    {
        /// <summary>
        /// Orientation from StartPoint toward FinishPoint; by these names y grows upward, so
        /// TopToBottom means StartPoint.y is greater than FinishPoint.y.
        /// </summary>
        public enum LineDirection
        {
            LeftToRight,
            RightToLeft,
            TopToBottom,
            BottomToTop
        }

        /// <summary>
        /// One-based line id: every lookup into the TransporterLinesCore.Init arrays uses LineId -
        /// 1, so it must be at least 1 and within those arrays.
        /// </summary>
        public int LineId;
        /// <summary>
        /// Set once in Start and passed to every segment drawn, so segments keep the base colour
        /// even while hovering lightens this object's Image.
        /// </summary>
        public Color LineColor;
        /// <summary>
        /// Kept across DoAction calls; together with FinishPoint it forms the click selection
        /// described in DoAction.
        /// </summary>
        public Slot StartPoint;
        public Slot FinishPoint;
        /// <summary>
        /// Not reset when the two points share neither row nor column, so only the row or column
        /// check in TransporterLineClearWay rejects such diagonal pairs.
        /// </summary>
        public LineDirection CurrentLineDirection;

        void Start()
        {
            // Colour and step counter are both indexed by LineId - 1.
            LineColor = TransporterLinesCore.Init.LineColors[LineId - 1];
            gameObject.GetComponent<Image>().color = LineColor;

            // Zeroing the counter when this object starts makes the first segment drawn get step
            // 1.
            TransporterLinesCore.Init.LineIdSteps[LineId - 1] = 0;
        }

        public override void ActiveHover()
        {
            // Hover shows the lighter palette entry at the same index that DisActiveHover restores
            // from LineColors.
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LightLineColors[LineId - 1]; ;
        }

        public override void DisActiveHover()
        {
            gameObject.GetComponent<Image>().color = TransporterLinesCore.Init.LineColors[LineId - 1]; ;
        }

        public override void DoAction(CreatorSlot slot)
        {
            // Set on every click, including clicks that end up doing nothing.
            CreatorFieldAssistant.main.Ischanged = true;
            // Only a value above zero lets the click change the selection; other slots are ignored
            // completely.
            int hasTransporter = FieldAssistant.main.GetTransporters(slot.Slot.x, slot.Slot.y);

            Field f = FieldAssistant.main.field;

            CreatorFieldAssistant.TransportLine[,] transpLines = CreatorFieldAssistant.main.transporterLines;

            if (hasTransporter > 0)
            {

                // Selection cycle: the first click sets the start, the second the finish, and a
                // third starts a new pair from the clicked slot with no finish. The points are not
                // cleared after drawing or after a failed check, so the click after either begins
                // a new pair; e.g. clicks A, B draw A to B, and a click on C sets start C.
                if (StartPoint == null)
                {
                    StartPoint = slot.Slot;
                }
                else if (FinishPoint == null)
                {
                    FinishPoint = slot.Slot;
                }
                else
                {
                    StartPoint = slot.Slot;
                    FinishPoint = null;
                }

                if (StartPoint != null && FinishPoint != null)
                {

                    // Same row means horizontal, compared on x; same column means vertical,
                    // compared on y. If both points are the same slot no branch changes the
                    // direction, and the check below rejects it.
                    if (StartPoint.y == FinishPoint.y)
                    {
                        if (StartPoint.x > FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.RightToLeft;
                        }
                        else if (StartPoint.x < FinishPoint.x)
                        {
                            CurrentLineDirection = LineDirection.LeftToRight;
                        }
                    }
                    else if (StartPoint.x == FinishPoint.x)
                    {
                        if (StartPoint.y < FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.BottomToTop;
                        }
                        else if (StartPoint.y > FinishPoint.y)
                        {
                            CurrentLineDirection = LineDirection.TopToBottom;
                        }
                    }

                    // Nothing is drawn unless the whole path is free; the selection stays as it is
                    // either way.
                    if (TransporterLineClearWay(CurrentLineDirection, StartPoint, FinishPoint, f, transpLines))
                    {
                        if (CurrentLineDirection == LineDirection.LeftToRight)
                        {
                            // Each segment is parented to its slot's transform, so it is found and
                            // destroyed through that slot. The step counter is incremented before
                            // SetParams, so the start segment takes the next number.
                            CreatorTransporterLine Transline = GameObject.Instantiate(TransporterLinesCore.Init.horStartLRLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;

                            Transline.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            // Recording the cell lets TransporterLineClearWay block overlaps and
                            // lets TransporterAction find the whole line by id.
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);


                            // Worked example: start x=2, finish x=5 gives distance 3, so the loop
                            // runs twice and fills x=3 and x=4 with horLine; from a zeroed counter
                            // the steps are 1 at start, 2 and 3 in the middle and 4 at the finish.
                            // Adjacent slots (distance 1) skip the loop.
                            int distance = (FinishPoint.x - StartPoint.x);
                            if (distance > 0)
                            {
                                // Goes to distance - 1 so that only interior cells are filled; the
                                // finish cell gets its own prefab below.
                                for (int i = 0; i < (distance - 1); i++)
                                {
                                    Slot tempSlot = FieldAssistant.main.GetSlot(StartPoint.x + i + 1, StartPoint.y);
                                    CreatorTransporterLine Transline2 = GameObject.Instantiate(TransporterLinesCore.Init.horLine, tempSlot.transform.position, tempSlot.transform.rotation, tempSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    Transline2.SetParams(LineId, tempSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[tempSlot.x, tempSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], tempSlot, true);
                                }
                            }

                            // The finish segment uses its own prefab for this direction and takes
                            // the highest step number of the line.
                            CreatorTransporterLine TranslineFinal = GameObject.Instantiate(TransporterLinesCore.Init.horFinalLRLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            TranslineFinal.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                        else if (CurrentLineDirection == LineDirection.RightToLeft)
                        {
                            // Mirror of LeftToRight: walks x downward from the start and uses the
                            // right-to-left start and final prefabs.
                            CreatorTransporterLine Transline = GameObject.Instantiate(TransporterLinesCore.Init.horStartRLLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;

                            Transline.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // E.g. start x=6, finish x=3: distance 3, with middle segments at x=5
                            // and x=4.
                            int distance = (StartPoint.x - FinishPoint.x);
                            if (distance > 0)
                            {
                                for (int i = 0; i < (distance - 1); i++)
                                {
                                    Slot tempSlot = FieldAssistant.main.GetSlot(StartPoint.x - i - 1, StartPoint.y);
                                    CreatorTransporterLine Transline2 = GameObject.Instantiate(TransporterLinesCore.Init.horLine, tempSlot.transform.position, tempSlot.transform.rotation, tempSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    Transline2.SetParams(LineId, tempSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[tempSlot.x, tempSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], tempSlot, true);
                                }
                            }

                            CreatorTransporterLine TranslineFinal = GameObject.Instantiate(TransporterLinesCore.Init.horFinalRLLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            TranslineFinal.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                        else if (CurrentLineDirection == LineDirection.TopToBottom)
                        {
                            // Walks y downward from the start, with vertLine for the middle cells.
                            CreatorTransporterLine Transline = GameObject.Instantiate(TransporterLinesCore.Init.vertStartTBLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;

                            Transline.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // E.g. start y=4, finish y=1: distance 3, with middle segments at y=3
                            // and y=2.
                            int distance = (StartPoint.y - FinishPoint.y);
                            if (distance > 0)
                            {
                                for (int i = 0; i < (distance - 1); i++)
                                {
                                    Slot tempSlot = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y - i - 1);
                                    CreatorTransporterLine Transline2 = GameObject.Instantiate(TransporterLinesCore.Init.vertLine, tempSlot.transform.position, tempSlot.transform.rotation, tempSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    Transline2.SetParams(LineId, tempSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[tempSlot.x, tempSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], tempSlot, true);
                                }
                            }

                            CreatorTransporterLine TranslineFinal = GameObject.Instantiate(TransporterLinesCore.Init.vertFinalTBLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            TranslineFinal.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                        else if (CurrentLineDirection == LineDirection.BottomToTop)
                        {
                            // Walks y upward from the start, using the bottom-to-top start and
                            // final prefabs.
                            CreatorTransporterLine Transline = GameObject.Instantiate(TransporterLinesCore.Init.vertStartBTLine, StartPoint.transform.position, StartPoint.transform.rotation, StartPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;

                            Transline.SetParams(LineId, StartPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[StartPoint.x, StartPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], StartPoint, true);

                            // E.g. start y=1, finish y=4: middle segments at y=2 and y=3.
                            int distance = (FinishPoint.y - StartPoint.y);
                            if (distance > 0)
                            {
                                for (int i = 0; i < (distance - 1); i++)
                                {
                                    Slot tempSlot = FieldAssistant.main.GetSlot(StartPoint.x, StartPoint.y + i + 1);
                                    CreatorTransporterLine Transline2 = GameObject.Instantiate(TransporterLinesCore.Init.vertLine, tempSlot.transform.position, tempSlot.transform.rotation, tempSlot.transform).GetComponent<CreatorTransporterLine>();
                                    TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                                    Transline2.SetParams(LineId, tempSlot, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                                    transpLines[tempSlot.x, tempSlot.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], tempSlot, true);
                                }
                            }

                            CreatorTransporterLine TranslineFinal = GameObject.Instantiate(TransporterLinesCore.Init.vertFinalBTLine, FinishPoint.transform.position, FinishPoint.transform.rotation, FinishPoint.transform).GetComponent<CreatorTransporterLine>();
                            TransporterLinesCore.Init.LineIdSteps[LineId - 1]++;
                            TranslineFinal.SetParams(LineId, FinishPoint, LineColor, TransporterLinesCore.Init.LineIdSteps[LineId - 1], true);
                            transpLines[FinishPoint.x, FinishPoint.y] = new CreatorFieldAssistant.TransportLine(LineId, TransporterLinesCore.Init.LineIdSteps[LineId - 1], FinishPoint, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Returns true only when the points are different slots, neither endpoint is in a line
        /// yet, they share the row or column the direction needs, and every cell strictly between
        /// them is in no line and has a transporter value other than zero. It only reads state. The
        /// endpoints' transporters are not checked here, because DoAction only accepts clicks on
        /// such slots.
        /// </summary>
        public bool TransporterLineClearWay(LineDirection currDirection, Slot startPoint, Slot finalPoint, Field field, CreatorFieldAssistant.TransportLine[,] transpLines)
        {
            // Also catches the case where DoAction left the direction unchanged because the points
            // are the same.
            if (startPoint.x == finalPoint.x && startPoint.y == finalPoint.y)
            {
                return false;
            }

            // A cell with id above zero belongs to a line; TransporterAction resets freed cells to
            // id 0.
            if (transpLines[startPoint.x, startPoint.y].id > 0)
            {
                return false;
            }

            if (transpLines[finalPoint.x, finalPoint.y].id > 0)
            {
                return false;
            }

            if (currDirection == LineDirection.LeftToRight)
            {
                // Rejects pairs that are not in one row, which covers a direction left over from
                // an earlier pair.
                if (finalPoint.y != startPoint.y)
                {
                    return false;
                }
                int distance = (finalPoint.x - startPoint.x);
                if (distance > 0)
                {
                    // Checks interior cells only and stops at the first one that is in a line or
                    // has no transporter.
                    for (int i = 0; i < (distance - 1); i++)
                    {
                        Slot tempSlot = FieldAssistant.main.GetSlot(startPoint.x + i + 1, startPoint.y);
                        if (transpLines[tempSlot.x, tempSlot.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter2 = FieldAssistant.main.GetTransporters(tempSlot.x, tempSlot.y);
                        // An interior cell fails only when its transporter value is exactly zero.
                        if (hasTransporter2 == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.RightToLeft)
            {
                // Same checks as LeftToRight, walking x downward from the start.
                if (finalPoint.y != startPoint.y)
                {
                    return false;
                }
                int distance = (startPoint.x - finalPoint.x);
                if (distance > 0)
                {
                    for (int i = 0; i < (distance - 1); i++)
                    {
                        Slot tempSlot = FieldAssistant.main.GetSlot(startPoint.x - i - 1, startPoint.y);
                        if (transpLines[tempSlot.x, tempSlot.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter2 = FieldAssistant.main.GetTransporters(tempSlot.x, tempSlot.y);
                        if (hasTransporter2 == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.TopToBottom)
            {
                // Vertical directions need a shared column.
                if (finalPoint.x != startPoint.x)
                {
                    return false;
                }
                int distance = (startPoint.y - finalPoint.y);
                if (distance > 0)
                {
                    for (int i = 0; i < (distance - 1); i++)
                    {
                        // Walks y downward from the start through the interior cells.
                        Slot tempSlot = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y - i - 1);
                        if (transpLines[tempSlot.x, tempSlot.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter2 = FieldAssistant.main.GetTransporters(tempSlot.x, tempSlot.y);
                        if (hasTransporter2 == 0)
                        {
                            return false;
                        }
                    }
                }
            }
            else if (currDirection == LineDirection.BottomToTop)
            {
                if (finalPoint.x != startPoint.x)
                {
                    return false;
                }
                int distance = (finalPoint.y - startPoint.y);
                if (distance > 0)
                {
                    for (int i = 0; i < (distance - 1); i++)
                    {
                        // Walks y upward from the start through the interior cells.
                        Slot tempSlot = FieldAssistant.main.GetSlot(startPoint.x, startPoint.y + i + 1);
                        if (transpLines[tempSlot.x, tempSlot.y].id > 0)
                        {
                            return false;
                        }
                        int hasTransporter2 = FieldAssistant.main.GetTransporters(tempSlot.x, tempSlot.y);
                        if (hasTransporter2 == 0)
                        {
                            return false;
                        }
                    }
                }
            }

            // Reached only when every check for the chosen direction has passed.
            return true;
        }
    }
}
