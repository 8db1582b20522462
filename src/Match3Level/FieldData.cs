/*
 * Describes one match-3 level as XmlSerializer reads it: the grid rows, the chip set, coin falling
 * times, a background name and one optional element per goal or board feature. An element missing
 * from the file leaves its field null, so code that reads a task must allow for that. The grid is
 * stored row by row. Width, height, the indexer and GetCell all index into lines, with y as the
 * row and x as the cell within that row.
 */
using System;
using System.Xml.Serialization;

namespace Match3Level
{
    [Serializable]
    public class FieldData
    {
        /// <summary>
        /// Has no XML attribute, so XmlSerializer maps this public field to a child element named
        /// LevelId; fixedTasks below is handled the same way.
        /// </summary>
        public string LevelId;
        [XmlAttribute("silverCoinFallingTime")]
        public float silverCoinFallingTime;

        [XmlAttribute("goldCoinFallingTime")]
        public float goldCoinFallingTime;

        /// <summary>
        /// XmlElement on an array gives repeated Line elements directly under the root, with no
        /// wrapper element around them.
        /// </summary>
        [XmlElement("Line")]
        public LineData[] lines;

        /// <summary>
        /// XmlArray adds a wrapper: a ChipSet element that contains the chip elements.
        /// </summary>
        [XmlArray("ChipSet"), XmlArrayItem("chip")]
        public Chip[] chipSet;

        [XmlElement("CarryChips")]
        public CarryChips carryChips;

        [XmlElement("CollectToys1")]
        public CollectToy1Task collectToy1;
        [XmlElement("CollectToys2")]
        public CollectToy2Task collectToy2;
        [XmlElement("CollectToys3")]
        public CollectToy3Task collectToy3;
        [XmlElement("CollectToys4")]
        public CollectToy4Task collectToy4;
        [XmlElement("CollectToys5")]
        public CollectToy5Task collectToy5;
        [XmlElement("CollectToys6")]
        public CollectToy6Task collectToy6;

        [XmlElement("CollectBigToys1")]
        public CollectBigToy1Task collectBigToy1;
        [XmlElement("CollectBigToys2")]
        public CollectBigToy2Task collectBigToy2;
        [XmlElement("CollectBigToys3")]
        public CollectBigToy3Task collectBigToy3;
        [XmlElement("CollectBigToys4")]
        public CollectBigToy4Task collectBigToy4;
        [XmlElement("CollectBigToys5")]
        public CollectBigToy5Task collectBigToy5;
        [XmlElement("CollectBigToys6")]
        public CollectBigToy6Task collectBigToy6;

        [XmlElement("CollectSlice1")]
        public CollectSlice1Task collectSlice1;
        [XmlElement("CollectSlice2")]
        public CollectSlice2Task collectSlice2;
        [XmlElement("CollectSlice3")]
        public CollectSlice3Task collectSlice3;
        [XmlElement("CollectSlice4")]
        public CollectSlice4Task collectSlice4;

        /// <summary>
        /// These element names begin with the Cyrillic letter С, not the Latin C. XmlSerializer
        /// matches names exactly, so level files must use the same letter.
        /// </summary>
        [XmlElement("СollectSkyLantern0")]
        public CollectSkyLantern0Task collectSkyLantern0;
        [XmlElement("СollectSkyLantern1")]
        public CollectSkyLantern1Task collectSkyLantern1;
        [XmlElement("СollectSkyLantern2")]
        public CollectSkyLantern2Task collectSkyLantern2;
        [XmlElement("СollectSkyLantern3")]
        public CollectSkyLantern3Task collectSkyLantern3;
        [XmlElement("СollectSkyLantern4")]
        public CollectSkyLantern4Task collectSkyLantern4;
        [XmlElement("СollectSkyLantern5")]
        public CollectSkyLantern5Task collectSkyLantern5;
        [XmlElement("СollectSkyLanternAll")]
        public CollectSkyLanternAllTask collectSkyLanternAll;

        [XmlElement("CollectBlisters")]
        public CollectBlisters collectBlisters;

        [XmlElement("CollectLocks")]
        public CollectLocks collectLocks;

        [XmlElement("CollectStones")]
        public CollectStones collectStones;

        [XmlElement("CollectEggChicken")]
        public CollectEggChicken collectEggChicken;

        [XmlElement("CollectOccupants")]
        public CollectOccupants collectOccupants;

        [XmlElement("CollectGoodsKit")]
        public CollectGoodsKit collectGoodsKit;

        [XmlElement("CollectBeehives")]
        public CollectBeehives collectBeehives;

        [XmlElement("TrashChips")]
        public TrashChips trashChips;

        [XmlElement("TimerBombs")]
        public TimerBombs timerBombs;

        [XmlElement("CollectChip1")]
        public CollectChipTask1 collectChip1;
        [XmlElement("CollectChip2")]
        public CollectChipTask2 collectChip2;
        [XmlElement("CollectChip3")]
        public CollectChipTask3 collectChip3;

        [XmlArray("Beehives")]
        [XmlArrayItem("beehive")]
        [System.ComponentModel.DefaultValue(null)]
        public Beehive[] beehives;

        [XmlArray("BigToys")]
        [System.ComponentModel.DefaultValue(null)]
        [XmlArrayItem("bigToy")]
        public BigToy[] bigToys;

        [XmlElement("JellyfishOptions")]
        public JellyfishOptions jellyfishOptions;

        [XmlElement("WhirlpoolOptions")]
        public WhirlpoolOptions whirlpoolOptions;

        [XmlElement("Plague")]
        public Plague plague;

        [XmlAttribute("background")]
        public string background;

		[XmlArray("Treasures"), XmlArrayItem("treasure")]
		public Treasure[] treasures;

        [XmlElement("HelpBonusChips")]
        public HelpBonusChips helpBonusChips;

        public bool fixedTasks;

        public int width
        {
            get
            {
                // Reads only the first row's Count, so at least one Line is required; an empty
                // array throws on lines[0].
                return lines[0].Count;
            }
        }

        public int height
        {
            get
            {
                return lines.Length;
            }
        }

        public int chipCount
        {
            get
            {
                return chipSet.Length;
            }
        }

        public CellData this[int x, int y]
        {
            get
            {
                // Row-major lookup: y picks the row and x the cell, so [2,5] is the third cell of
                // the sixth row. Out-of-range values throw from the arrays themselves.
                return lines[y].cells[x];
            }
        }

        public CellData GetCell(int x, int y)
        {
            // Performs the same lookup as the indexer.
            return lines[y].cells[x];
        }


    }
}
