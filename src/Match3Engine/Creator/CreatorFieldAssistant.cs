using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine.Creator
{
    /// <summary>
    /// The level creator's field: the play field plus what the editor keeps while a level is
    /// drawn (changed flag, gnomes, big pieces, portal keys and transporter lines). currentLevel
    /// is the level opened in the creator, -1 when none.
    /// </summary>
    public class CreatorFieldAssistant : FieldAssistant
    {
        /// <summary>
        /// A cell of a transporter line drawn in the creator: the line id (0 for none), the step
        /// along the line, the cell, and whether it is an end of the line.
        /// </summary>
        public struct TransportLine
        {
            public int id;
            public int step;
            public Slot slot;
            public bool isEnd;

            public TransportLine(int id, int step, Slot slot, bool isEnd)
            {
                this.id = id;
                this.step = step;
                this.slot = slot;
                this.isEnd = isEnd;
            }
        }

        public static new CreatorFieldAssistant main;
        public static int currentLevel = -1;
        public static string currentAbGroup = "";

        public bool Ischanged;
        public int portalsKey;
        public List<Gnome> allGnomes = new List<Gnome>();
        public List<Match3Level.Beehive> allBeehives = new List<Match3Level.Beehive>();
        public List<Match3Level.BigToy> allBigToys = new List<Match3Level.BigToy>();
        public TransportLine[,] transporterLines;

        /// <summary>
        /// The creator places a timer bomb first and sets its move count afterwards.
        /// </summary>
        public Chip GetNewTimerBomb(int x, int y, Vector3 position, Constants.ChipType chipType)
        {
            return GetNewTimerBomb(x, y, position, chipType, 0);
        }

        protected override void Awake()
        {
            base.Awake();
            main = this;
        }

        /// <summary>
        /// Every cell of the creator's field has a slot (a missing cell's is off, out of the field)
        /// that takes the taps as a CreatorSlot, which starts from what its cell holds.
        /// </summary>
        public override void GenerateSlots()
        {
            base.GenerateSlots();
            for (var x = 0; x < field.width; x++)
                for (var y = 0; y < field.height; y++)
                    if (!slots.ContainsKey(new Vector2(x, y)))
                    {
                        var slot = ContentAssistant.main.GetItem<Slot>("SlotEmpty", new Vector3(GetSlotPosX(x), GetSlotPosY(y)));
                        slot.name = "Slot_" + x + "x" + y;
                        slot.transform.parent = slotFolder.transform;
                        slot.x = x;
                        slot.y = y;
                        slots.Add(new Vector2(x, y), slot);
                        allSlots.Add(slot);
                    }
            foreach (var slot in allSlots)
            {
                var cell = fieldData.GetCell(slot.x, field.height - slot.y - 1);
                var creatorSlot = slot.gameObject.AddComponent<CreatorSlot>();
                creatorSlot.exist = cell.exists;
                creatorSlot.passable = cell.passable;
                creatorSlot.empty = cell.empty;
                creatorSlot.isExitPoint = cell.isExitPoint;
                creatorSlot.color = cell.color;
                creatorSlot.exploidType = cell.exploidType;
            }
        }

        /// <summary>
        /// The level with the slots' edits written back into their cells, as the level file
        /// (LevelLoadController.SaveFieldData) keeps them.
        /// </summary>
        public Match3Level.FieldData GetFieldData()
        {
            foreach (var slot in allSlots)
            {
                var cell = fieldData.GetCell(slot.x, field.height - slot.y - 1);
                var creatorSlot = slot.GetComponent<CreatorSlot>();
                cell.exists = creatorSlot.exist;
                cell.passable = creatorSlot.passable;
                cell.empty = creatorSlot.empty;
                cell.isExitPoint = creatorSlot.isExitPoint;
                cell.color = creatorSlot.color;
                cell.exploidType = creatorSlot.exploidType;
            }
            return fieldData;
        }
    }
}
