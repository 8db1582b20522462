/*
 * Defines the classes XmlSerializer maps a level file onto: a root element named root holds one
 * Level element, which is read as FieldData, and the other classes map XML attributes to public
 * fields. Many task classes are near copies that differ only in the attribute name holding the
 * color, such as CollectToy1Color versus CollectToy2Color, so each reads its own attribute.
 * Integer attributes missing from the XML leave their fields at 0. The string constants at the top
 * each hold the same text as their own name.
 */
using Match3Engine;

// ReSharper disable InconsistentNaming
#pragma warning disable 1591
#pragma warning disable 661
#pragma warning disable 659

namespace Match3Level
{
    #region Level data

    /// <summary>
    /// A file loaded as LevelData must have root as its outermost element; any other name makes
    /// Deserialize throw InvalidOperationException.
    /// </summary>
    [System.Xml.Serialization.XmlRoot("root")]
    public class LevelData
    {
        /// <summary>
        /// Each value is the same text as the constant's name, so BOX_EMPTY holds the string
        /// BOX_EMPTY; none is used by the XML mapping in this file.
        /// </summary>
        public const string BOX_EMPTY = "BOX_EMPTY";
        public const string BOX_WITH_CHIP = "BOX_WITH_CHIP";
        public const string BOX_WITH_FIRECRACKER = "BOX_WITH_FIRECRACKER";
        public const string BOX_WITH_BOMB = "BOX_WITH_BOMB";
        public const string BOX_WITH_LIGHTNING = "BOX_WITH_LIGHTNING";
        public const string BOX_WITH_FREE_MOVES = "BOX_WITH_FREE_MOVES";

        public const string GROUND_EMPTY = "GROUND_EMPTY";
        public const string GROUND_WITH_BOMB = "GROUND_WITH_BOMB";
        public const string GROUND_WITH_DIAMONDS = "GROUND_WITH_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_STONES = "GROUND_WITH_STONES";
        public const string GROUND_WITH_DOUBLE_STONES = "GROUND_WITH_DOUBLE_STONES";
        public const string GROUND_WITH_STONES_AND_DIAMONDS = "GROUND_WITH_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DIAMONDS";
        public const string GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_STONES_AND_DOUBLE_DIAMONDS";
        public const string GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS = "GROUND_WITH_DOUBLE_STONES_AND_DOUBLE_DIAMONDS";
        public const string STONE_EMPTY = "STONE_EMPTY";
        public const string CHICKEN_EMPTY = "CHICKEN_EMPTY";

        /// <summary>
        /// Maps the Level child of root; if that element is missing, levelData stays null.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Level")]
        public FieldData levelData;
    }

    [System.Serializable]
    public class LineData
    {
        /// <summary>
        /// With no array wrapper, each Cell child of the line becomes one entry in document order.
        /// The empty default gives Count 0 for a LineData built in code.
        /// </summary>
        [System.Xml.Serialization.XmlElement("Cell")]
        public CellData[] cells = new CellData[0];

        /// <summary>
        /// Goes straight to the array, so an index outside 0 to Count-1 throws
        /// IndexOutOfRangeException.
        /// </summary>
        public CellData this [int index]
        {
            get { return cells[index]; }
            set { cells[index] = value; }
        }

        public int Count
        {
            get { return cells.Length; }
        }
    }

    [System.Serializable]
    public class CarryChips
    {
        /// <summary>
        /// The three counts come from the chance, max and total attributes; nothing here limits
        /// their range or ties them to each other.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;
    }

    //CollectChip
    public class CollectChipTask1
    {
        /// <summary>
        /// Unlike most classes here, this one has no [Serializable]; XmlSerializer doesn't need it,
        /// so loading works the same. The 1 in both attribute names ties this class to the first
        /// collect-chip pair.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectChipColor1")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("CollectChipCount1")]
        public int count;
    }
    
    
    //CollectChip
    public class CollectChipTask2
    {
        /// <summary>
        /// Same shape as CollectChipTask1, but it reads CollectChipColor2 and CollectChipCount2. An
        /// element that has only the 1-suffixed attributes leaves both fields at 0 here.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectChipColor2")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("CollectChipCount2")]
        public int count;
    }    
    
    //CollectChip
    public class CollectChipTask3
    {
        /// <summary>
        /// Third copy; only the suffix in the attribute names changes.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectChipColor3")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("CollectChipCount3")]
        public int count;
    }

    /// <summary>
    /// Has no members, so any attributes or children on its element are skipped when it is read.
    /// </summary>
    [System.Serializable]
    public class Plague
    {

    }

    [System.Serializable]
    public class JellyfishOptions
    {
        /// <summary>
        /// The attribute names use underscores while the fields use camelCase; the XmlAttribute
        /// names, not the field names, must match the file.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("born_moves_count")]
        public int bornMovesCount;

        [System.Xml.Serialization.XmlAttribute("re_born_moves_count")]
        public int reBornMovesCount;

        [System.Xml.Serialization.XmlAttribute("squid_level_target")]
        public int squidLevelTarget;

        [System.Xml.Serialization.XmlAttribute("max_on_field")]
        public int maxOnField;

    }

    //Collect Toy Task 1
    [System.Serializable]
    public class CollectToy1Task
    {
        /// <summary>
        /// Only the color attribute name carries the task number; chance, max and total have the
        /// same names in all six toy classes. For example, an element with CollectToy2Color set to
        /// 3 gets colorId 3 when read as CollectToy2Task, but colorId 0 when read as this class.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectToy1Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Toy Task 2
    [System.Serializable]
    public class CollectToy2Task
    {
        /// <summary>
        /// Differs from CollectToy1Task only in reading CollectToy2Color.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectToy2Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Toy Task 3
    [System.Serializable]
    public class CollectToy3Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectToy3Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Toy Task 4
    [System.Serializable]
    public class CollectToy4Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectToy4Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Toy Task 5
    [System.Serializable]
    public class CollectToy5Task
    {
        /// <summary>
        /// Fifth copy of the toy task; only the color attribute name differs.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectToy5Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Toy Task 6
    [System.Serializable]
    public class CollectToy6Task
    {
        /// <summary>
        /// Last of the six toy copies, with the same four fields.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectToy6Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }    
    //Collect Beehives
    public class CollectBeehives
    {
        /// <summary>
        /// A single count with no color attribute; it stays 0 when the attribute is absent.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    //Collect Slices Task 1
    [System.Serializable]
    public class CollectSlice1Task
    {
        /// <summary>
        /// Slice tasks follow the toy pattern, in four copies keyed by CollectSlice1Color through
        /// CollectSlice4Color.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectSlice1Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Slices Task 2
    [System.Serializable]
    public class CollectSlice2Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSlice2Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Slices Task 3
    [System.Serializable]
    public class CollectSlice3Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSlice3Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Slices Task 4
    [System.Serializable]
    public class CollectSlice4Task
    {
        /// <summary>
        /// Fourth and last slice copy.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectSlice4Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 0
    [System.Serializable]
    public class CollectSkyLantern0Task
    {
        /// <summary>
        /// Lantern numbering starts at 0, so the numbered copies run from CollectSkyLantern0Color
        /// to CollectSkyLantern5Color, with the All variant after them.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern0Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 1
    [System.Serializable]
    public class CollectSkyLantern1Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern1Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 2
    [System.Serializable]
    public class CollectSkyLantern2Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern2Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 3
    [System.Serializable]
    public class CollectSkyLantern3Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern3Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 4
    [System.Serializable]
    public class CollectSkyLantern4Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern4Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task 5
    [System.Serializable]
    public class CollectSkyLantern5Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectSkyLantern5Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;

    }
    
    //Collect Sky Lanterns Task All
    [System.Serializable]
    public class CollectSkyLanternAllTask
    {
        /// <summary>
        /// Same fields as the numbered lantern tasks; only the color attribute is named
        /// CollectSkyLanternAllColor.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectSkyLanternAllColor")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("chance")]
        public int chance;

        [System.Xml.Serialization.XmlAttribute("max")]
        public int max;

        [System.Xml.Serialization.XmlAttribute("total")]
        public int total;


    }
    
    //Collect Big Toys Task 1
    [System.Serializable]
    public class CollectBigToy1Task
    {
        /// <summary>
        /// Big toy tasks pair a color with a single need count instead of chance, max and total.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectBigToy1Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    //Collect Big Toys Task 2
    [System.Serializable]
    public class CollectBigToy2Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectBigToy2Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }
    
    //Collect Big Toys Task 3
    [System.Serializable]
    public class CollectBigToy3Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectBigToy3Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }
    
    //Collect Big Toys Task 4
    [System.Serializable]
    public class CollectBigToy4Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectBigToy4Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;

    }
    
    //Collect Big Toys Task 5
    [System.Serializable]
    public class CollectBigToy5Task
    {
        /// <summary>
        /// Fifth big toy copy; only the color attribute name changes.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("CollectBigToy5Color")]
        public int colorId;

        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;

    }
    
    //Collect Big Toys Task 6
    [System.Serializable]
    public class CollectBigToy6Task
    {
        [System.Xml.Serialization.XmlAttribute("CollectBigToy6Color")]
        public int colorId;

        /// <summary>
        /// Last of the six big toy copies.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;

    }

    //Collect Blisters
    [System.Serializable]
    public class CollectBlisters
    {
        /// <summary>
        /// This and the classes below read only a need attribute, with no color.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    [System.Serializable]
    public class CollectLocks
    {
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    [System.Serializable]
    public class CollectStones
    {
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    [System.Serializable]
    public class CollectEggChicken
    {
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    [System.Serializable]
    public class CollectGoodsKit
    {
        [System.Xml.Serialization.XmlAttribute("need")]
        public int need;
    }

    public class LevelBalanceGroup
    {
        /// <summary>
        /// XmlSerializer reads this enum from the attribute text, so text that matches no
        /// Match2Type value makes Deserialize throw InvalidOperationException.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("type")]
        public Match2Type type;

        /// <summary>
        /// Free text with no format checked here; it is null when the attribute is missing.
        /// </summary>
        [System.Xml.Serialization.XmlAttribute("key")]
        public string key;

        /// <summary>
        /// Read from a wrapper element named LevelData that contains levelBalance items. Without
        /// the wrapper, levels stays null; a wrapper with no items gives an empty array.
        /// </summary>
        [System.Xml.Serialization.XmlArray("LevelData")]
        [System.Xml.Serialization.XmlArrayItem("levelBalance")]
        public LevelBalance[] levels;
    }
    #endregion
}
