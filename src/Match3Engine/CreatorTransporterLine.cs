/*
 * Editor cell of a transporter line. Awake caches the sprite renderer and the child text.
 * SetParams then sets the id, step, slot and lock state, colors the substrate from
 * TransporterLinesCore.Init, and prints the step number, so SetParams must run after Awake while
 * the core instance exists. Start gives the slot's chip back to the slot to refresh its gravity,
 * and Initialize records which side the next and previous transporters lie on.
 */
using UnityEngine;
using Match3Engine;
using Match3Engine.Creator;
using UnityEngine.UI;
using TMPro;

namespace Match3Engine
{
    public class CreatorTransporterLine : Immovable
    {

        public int LineId;
        public int LineSubId;
        public int LineStep;
        public Color LineColor;
        public SpriteRenderer Substrate;
        public TextMeshPro TextArea;
        public Slot slot;
        public Transporter Next;
        public Transporter Prev;
        private float _prevMoveTime;
        private Side _nextSide;
        private Side _prevSide;
        private int _lastMovesCount;
        public bool Locked, Main;

        protected void Awake()
        {
            Substrate = gameObject.GetComponent<SpriteRenderer>();
            TextArea = gameObject.GetComponentInChildren<TextMeshPro>();
        }

        protected void Start()
        {
            SetChip(slot.GetChip());
            // Only the main cell keeps a snapshot of the session's moves count.
            if (Main)
                _lastMovesCount = SessionAssistant.MovesCount;
        }

        public void SetParams(int Id, Slot parentSlot, Color color, int step, bool locked = true)
        {
            LineId = Id;
            LineColor = color;
            LineStep = step;
            slot = parentSlot;
            Locked = locked;
            SetColor(Locked);
            SetTextColor(color);
            TextArea.text = LineStep.ToString();
        }


        public void SetTextColor(Color color)
        {
            TextArea.color = color;
        }

        public void SetColor(bool locked)
        {
            if (!locked)
            {
                // LineId is one-based: id 1 reads index 0. An unlocked cell uses the light
                // palette.
                Substrate.color = TransporterLinesCore.Init.LightLineColors[LineId - 1];
            }
            else
            {
                Substrate.color = TransporterLinesCore.Init.LineColors[LineId - 1];
            }
        }

        public override void Initialize()
        {
            if (Next)
                _nextSide = GetNeighborSide(Next.slot);
            if (Prev)
                _prevSide = GetNeighborSide(Prev.slot);
        }

        protected void SetChip(Chip chip)
        {
            slot.SetChip(chip);
            // Gravity stays on when there is no chip, or when the chip does not lock gravity.
            slot.gravity = !chip || !chip.lockGravity;
        }

        public override Chip GetChip() => slot.GetChip();

        /// <summary>
        /// Returns the side whose neighbor is the given slot, or Side.Null when the slot is not
        /// adjacent.
        /// </summary>
        Side GetNeighborSide(Slot s)
        {
            foreach (Side side in Utils.allSides)
                if (slot.GetNearSlot(side) == s)
                    return side;
            return Side.Null;
        }
    }
}

namespace Match3Engine.Creator
{
    /// <summary>
    /// Empty marker component; beehive and big-toy placement refuse any slot with one of these in
    /// its children.
    /// </summary>
    public class CreatorEmptyPoint : CreatorItem
    {
    }
}
