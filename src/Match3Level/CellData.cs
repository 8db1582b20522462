/*
 * XML-mapped description of one level grid cell. Each field maps to an attribute, and its
 * DefaultValue marks the value XmlSerializer leaves out when writing. GetBlockerIds turns the
 * cell's settings into the list of ObstacleId values for the obstacles the cell carries.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using Match3Engine;

namespace Match3Level
{
    [System.Serializable]
    public class CellData
    {
        [DefaultValue(false)]
        [XmlAttribute("exists")]
        public bool exists;

        [DefaultValue(false)]
        [XmlAttribute("empty")]
        public bool empty;

        /// <summary>
        /// color starts at -1 through its initializer, matching its declared default, so a missing
        /// attribute leaves -1.
        /// </summary>
        [DefaultValue(-1)]
        [XmlAttribute("color")]
        public int color = -1;

        [DefaultValue(false)]
        [XmlAttribute("isBornPoint")]
        public bool isBornPoint;

        [DefaultValue(false)]
        [XmlAttribute("isExitPoint")]
        public bool isExitPoint;

        [DefaultValue(false)]
        [XmlAttribute("isChipsFountain")]
        public bool isChipsFountain;

        [DefaultValue(false)]
        [XmlAttribute("isChipsFountainWell")]
        public bool isChipsFountainWell;

        [DefaultValue(0)]
        [XmlAttribute("locks")]
        public int locks;

        [DefaultValue(0)]
        [XmlAttribute("blister")]
        public int blister;

        /// <summary>
        /// box has no initializer, so it is null until deserialization or code sets it.
        /// GetBlockerIds adds DRAGON_BOX for any non-null value.
        /// </summary>
        [DefaultValue("")]
        [XmlAttribute("box")]
        public string box;

        [DefaultValue(-1)]
        [XmlAttribute("box_color")]
        public int boxColor = -1;

        [DefaultValue(0)]
        [XmlAttribute("box_level")]
        public int boxLevel;

        [DefaultValue(0)]
        [XmlAttribute("ice")]
        public int ice;

        /// <summary>
        /// Several attribute names differ from their field names, such as count_fm for
        /// countFreeMoves. The string in XmlAttribute, not the field name, decides which XML
        /// attribute is read.
        /// </summary>
        [DefaultValue(0)]
        [XmlAttribute("count_fm")]
        public int countFreeMoves;

        /// <summary>
        /// The four wall flags are independent, so a cell may have walls on any combination of
        /// sides.
        /// </summary>
        [DefaultValue(false)]
        [XmlAttribute("wall_left")]
        public bool wallLeft;

        [DefaultValue(false)]
        [XmlAttribute("wall_right")]
        public bool wallRight;

        [DefaultValue(false)]
        [XmlAttribute("wall_top")]
        public bool wallTop;

        [DefaultValue(false)]
        [XmlAttribute("wall_bottom")]
        public bool wallBottom;

        /// <summary>
        /// Of the conveyor fields, only conveerIsTile affects GetBlockerIds.
        /// </summary>
        [DefaultValue(0)]
        [XmlAttribute("conveyer_idx")]
        public int conveyerIdx;

        [DefaultValue(0)]
        [XmlAttribute("conveyer_step")]
        public int conveyerStep;

        [DefaultValue(false)]
        [XmlAttribute("conveer_is_tile")]
        public bool conveerIsTile;

        [DefaultValue(0)]
        [XmlAttribute("portal_idx")]
        public int portalIdx;

        [DefaultValue("")]
        [XmlAttribute("ground")]
        public string ground;

        [DefaultValue("")]
        [XmlAttribute("stone")]
        public string stone;

        [DefaultValue("")]
        [XmlAttribute("chicken")]
        public string chicken;
		
        [DefaultValue(0)]
        [XmlAttribute("tunerGround")]
        public int tunerGround;

        [DefaultValue(false)]
        [XmlAttribute("isWater")]
        public bool isWater;

        [DefaultValue(false)]
        [XmlAttribute("passable")]
        public bool passable;

        [DefaultValue(0)]
        [XmlAttribute("exploidType")]
        public int exploidType;

        [DefaultValue(0)]
        [XmlAttribute("coral")]
        public int coral;

        [DefaultValue(0)]
        [XmlAttribute("isCow")]
        public int isCow;

        [DefaultValue(0)]
        [XmlAttribute("climber_color")]
        public int climberColor;

        [DefaultValue(false)]
        [XmlAttribute("climber_born_point")]
        public bool climberBornPoint;

        [DefaultValue(false)]
        [XmlAttribute("climber_plus")]
        public bool climberPlus;

        [DefaultValue(0)]
        [XmlAttribute("help_bonus_color")]
        public int helpBonusColor;

        /// <summary>
        /// lawnmowerDirection and lawnmowerTargetColor use -1 as both initializer and declared
        /// default.
        /// </summary>
        [DefaultValue(-1)]
        [XmlAttribute("lawnmowerDirection")]
        public int lawnmowerDirection = -1;

        [DefaultValue(0)]
        [XmlAttribute("lawnmowerBottleCount")]
        public int lawnmowerBottleCount;

        [DefaultValue(0f)]
        [XmlAttribute("lawnmowerSpeed")]
        public float lawnmowerSpeed;

        [DefaultValue(-1)]
        [XmlAttribute("lawnmowerTargetColor")]
        public int lawnmowerTargetColor = -1;

        [DefaultValue(0)]
        [XmlAttribute("goodsKit1")]
        public int goodsKit1;

        [DefaultValue(0)]
        [XmlAttribute("goodsKit2")]
        public int goodsKit2;

        [DefaultValue(0)]
        [XmlAttribute("goodsKit3")]
        public int goodsKit3;

        [DefaultValue(0)]
        [XmlAttribute("goodsKit4")]
        public int goodsKit4;

        [DefaultValue(0)]
        [XmlAttribute("goodsKit5")]
        public int goodsKit5;

        [DefaultValue(0)]
        [XmlAttribute("goodsKitCover")]
        public int goodsKitCover;

        [DefaultValue(0)]
        [XmlAttribute("timerBombMovesCount")]
        public int timerBombMovesCount;

        /// <summary>
        /// Builds a new list on each call, so callers may change it freely.
        /// </summary>
        public List<int> GetBlockerIds()
        {
            var blockerIds = new List<int>();
            // Any goods kit count above zero adds a single cage id, however many kits are set.
            var hasKit = goodsKit1 > 0 || goodsKit2 > 0 || goodsKit3 > 0 || goodsKit4 > 0 || goodsKit4 > 0 || goodsKit5 > 0;
            if (hasKit)
                blockerIds.Add((int) ObstacleId.DRAGON_HOACH_CAGE);
            if (blister > 0)
                blockerIds.Add((int) ObstacleId.DRAGON_ICE_COVER);
            if (locks > 0)
                blockerIds.Add((int) ObstacleId.DRAGON_LOCK);
            // stone, chicken and box are tested only for null, so any present value adds its
            // obstacle.
            if (stone != null)
                blockerIds.Add((int) ObstacleId.DRAGON_BLOCK_STONE);
            if (chicken != null)
                blockerIds.Add((int) ObstacleId.DRAGON_SLIPPER);
            if (conveerIsTile)
                blockerIds.Add((int) ObstacleId.TRANSPORT);
            if (box != null)
                blockerIds.Add((int) ObstacleId.DRAGON_BOX);
            if(timerBombMovesCount > 0)
                blockerIds.Add((int)ObstacleId.STABILIZATOR);
            if (coral > 0)
                blockerIds.Add((int) ObstacleId.DRAGON_CORAL);
            // Only color 6 adds an id here, marking a spider cell.
            if (color == 6)
                blockerIds.Add((int)ObstacleId.SPIDER);
            if (passable)
                blockerIds.Add((int)ObstacleId.TERRAIN);
            // Ids come out in check order, e.g. a cell with locks 2 and coral 1 gives DRAGON_LOCK
            // then DRAGON_CORAL. A cell with none of these settings yields an empty list.
            return blockerIds;
        }
    }
}
