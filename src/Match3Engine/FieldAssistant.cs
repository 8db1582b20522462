/*
 * Builds a match-three board from level data, then acts as the shared registry and factory for its
 * slots and pieces. CreateField destroys the previous slot folder, stores the Field and FieldData,
 * and runs a fixed chain of Generate steps. Each step reads level cells through GetCell with the
 * row index flipped, then writes both into Field's per-cell arrays and into scene objects parented
 * under slots. Every step finds slots through GetSlot, and several skip a cell whose field.blocks
 * entry is already positive, so the order of the steps decides what occupies a cell. During play,
 * the static main instance, the lists and the GetNew and Replace methods let other code spawn
 * pieces into slots and pick target slots.
 */
using Assets.Scripts.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// Scene component whose Awake makes it the static main instance; most other code reaches it
    /// through main rather than through a reference of its own.
    /// </summary>
    public class FieldAssistant : MonoBehaviour
    {
        /// <summary>
        /// Set in Awake to the most recently woken instance. The static width, height and bounds
        /// read through it, and GenerateBeehives and GenerateBigToys hand it to their part
        /// builders.
        /// </summary>
        public static FieldAssistant main;

        /// <summary>
        /// Added to every slot's y in GetSlotPosY, so changing it shifts the whole grid vertically
        /// without changing the spacing.
        /// </summary>
        public float slotsOffsetY;

        [HideInInspector]
        public Field field;

        /// <summary>
        /// Parent object of every slot built by GenerateSlots, so destroying it removes the whole
        /// board; its position is also the origin of the bounds property.
        /// </summary>
        public GameObject slotFolder;

        /// <summary>
        /// Maps grid coordinates to slots through Vector2EqualityComparer. The 100 is only the
        /// starting capacity, and the map grows past it on larger boards.
        /// </summary>
        public Dictionary<Vector2, Slot> slots = new Dictionary<Vector2, Slot>(100, new Vector2EqualityComparer());

        /// <summary>
        /// Horizontal distance between neighbouring slot centres, used by GetSlotPosX and
        /// GenerateWalls.
        /// </summary>
        public float slotIterativeOffsetX = 0.885f;

        /// <summary>
        /// Vertical distance between neighbouring slot centres, used by GetSlotPosY and
        /// GenerateWalls.
        /// </summary>
        public float slotIterativeOffsetY = 0.855f;

        /// <summary>
        /// Added to every slot's x in GetSlotPosX, shifting the grid sideways.
        /// </summary>
        public float slotsOffsetX = 0.2f;

        /// <summary>
        /// Level description read cell by cell with GetCell; its rows run opposite to the field's
        /// y, as traced in GenerateSlots.
        /// </summary>
        public Match3Level.FieldData fieldData;

        /// <summary>
        /// Scanned by GetOneColorChipSlots to find chips that match a colour.
        /// </summary>
        public List<Chip> allChips = new List<Chip>();

        public List<Slot> allSlots = new List<Slot>();

        /// <summary>
        /// Copied and grouped by chip id in GetMostCountSimpleChipsGroup.
        /// </summary>
        public List<SimpleChip> allBerries = new List<SimpleChip>();

        public List<BombBase> allBombs = new List<BombBase>();

        public List<Rainbow> allRainbows = new List<Rainbow>();

        /// <summary>
        /// Pre-keyed with 50 to 55 by InitAllToys, so lists for those keys exist before any toy is
        /// registered.
        /// </summary>
        public Dictionary<int, List<Toy>> allToys = new Dictionary<int, List<Toy>>();

        public List<Juice> allJuices = new List<Juice>();

        public List<Acorn> allAcorns = new List<Acorn>();

        /// <summary>
        /// Pre-keyed with 70 to 73 by InitAllSlices.
        /// </summary>
        public Dictionary<int, List<Slice>> allSlices = new Dictionary<int, List<Slice>>();

        /// <summary>
        /// Pre-keyed with 200 to 206 by InitAllSkyLanterns.
        /// </summary>
        public Dictionary<int, List<SkyLanterns>> allSkyLanterns = new Dictionary<int, List<SkyLanterns>>();

        public List<TimerBomb> allTimerBombs = new List<TimerBomb>();

        public List<CannonBomb> allCannonBombs = new List<CannonBomb>();

        public List<BeehivePart> allBeehiveParts = new List<BeehivePart>();

        public List<BigToyPart> allBigToyParts = new List<BigToyPart>();

        /// <summary>
        /// Cleared and refilled by each GenerateWater call.
        /// </summary>
        public List<Water> allWaters = new List<Water>();

        /// <summary>
        /// Cleared and refilled by each GenerateGround call; it holds only Ground pieces made
        /// there, not those from GetNewGround.
        /// </summary>
        public List<Ground> allGrounds = new List<Ground>();

        public List<Transporter> allTransporters = new List<Transporter>();

        public List<Honey> allOccupant = new List<Honey>();

        public List<SlotForChip> allSlotsForChip = new List<SlotForChip>();

        public List<SlotGravity> allSlotGravities = new List<SlotGravity>();

        public List<SlotGenerator> allSlotGenerators = new List<SlotGenerator>();

        /// <summary>
        /// Generic cache keyed by each item's exact runtime type, filled through CacheItem and read
        /// through the GetCached methods.
        /// </summary>
        public Dictionary<Type, List<MonoBehaviour>> allOther = new Dictionary<Type, List<MonoBehaviour>>();

        /// <summary>
        /// For each column, the lowest row index that has a slot, as recorded by GenerateSlots.
        /// </summary>
        public Dictionary<int, int> LastSlot = new Dictionary<int, int>();

        /// <summary>
        /// Box around the slot centres, with its centre stored relative to slotFolder's position at
        /// build time.
        /// </summary>
        private Bounds _fieldBounds;

        /// <summary>
        /// Falls back to 0 when no field is set, but it reads main.field directly, so main must
        /// already be set by Awake.
        /// </summary>
        public static int width
        {
            get
            {
                if (main.field != null)
                {
                    return main.field.width;
                }
                return 0;
            }
        }

        /// <summary>
        /// Same as width, for rows.
        /// </summary>
        public static int height
        {
            get
            {
                if (main.field != null)
                {
                    return main.field.height;
                }
                return 0;
            }
        }

        /// <summary>
        /// Re-adds the folder's current position to the stored relative centre, so the box follows
        /// slotFolder if it moves. Example: with a stored centre of (0.2, 0, 0) and the folder
        /// moved to (1, 0, 0), the centre becomes (1.2, 0, 0).
        /// </summary>
        public static Bounds bounds
        {
            get
            {
                if (main != null)
                {
                    return new Bounds(main.slotFolder.transform.position + main._fieldBounds.center, main._fieldBounds.size);
                }
                else
                {
                    return new Bounds();
                }
            }
        }

        /// <summary>
        /// Dictionary.Add throws on a duplicate key, so this may run only once per dictionary;
        /// Awake calls it right after setting main, which makes main.allToys this instance's field.
        /// </summary>
        private void InitAllToys()
        {
            main.allToys.Add(50, new List<Toy>());
            main.allToys.Add(51, new List<Toy>());
            main.allToys.Add(52, new List<Toy>());
            main.allToys.Add(53, new List<Toy>());
            main.allToys.Add(54, new List<Toy>());
            main.allToys.Add(55, new List<Toy>());
        }

        /// <summary>
        /// Same single-run rule as InitAllToys, for the slice keys.
        /// </summary>
        private void InitAllSlices()
        {
            main.allSlices.Add(70, new List<Slice>());
            main.allSlices.Add(71, new List<Slice>());
            main.allSlices.Add(72, new List<Slice>());
            main.allSlices.Add(73, new List<Slice>());
        }

        /// <summary>
        /// Same single-run rule, writing this instance's dictionary directly.
        /// </summary>
        private void InitAllSkyLanterns()
        {
            allSkyLanterns.Add(200, new List<SkyLanterns>());
            allSkyLanterns.Add(201, new List<SkyLanterns>());
            allSkyLanterns.Add(202, new List<SkyLanterns>());
            allSkyLanterns.Add(203, new List<SkyLanterns>());
            allSkyLanterns.Add(204, new List<SkyLanterns>());
            allSkyLanterns.Add(205, new List<SkyLanterns>());
            allSkyLanterns.Add(206, new List<SkyLanterns>());
        }

        /// <summary>
        /// Files the item under item.GetType(), so a subclass instance lands under its own type and
        /// not under its base type; adding the same item twice stores it twice.
        /// </summary>
        public void CacheItem(MonoBehaviour item)
        {
            Type key = item.GetType();
            if (!allOther.ContainsKey(key))
                allOther.Add(key, new List<MonoBehaviour>());
            allOther[key].Add(item);
        }

        /// <summary>
        /// Does nothing when no list exists for the item's type, and removes only one occurrence of
        /// the item.
        /// </summary>
        public void RemoveCachedItem(MonoBehaviour item)
        {
            Type key = item.GetType();
            if (!allOther.ContainsKey(key))
                return;
            allOther[key].Remove(item);
        }

        /// <summary>
        /// Returns the live list, so callers that change it change the cache, and returns null for
        /// a type never cached.
        /// </summary>
        public List<MonoBehaviour> GetCachedItems(Type type)
        {
            return allOther.ContainsKey(type) ? allOther[type] : null;
        }

        /// <summary>
        /// Gives 0 both for an unknown type and for an emptied list.
        /// </summary>
        public int GetCachedItemsCount(Type type)
        {
            return allOther.ContainsKey(type) ? allOther[type].Count : 0;
        }

        /// <summary>
        /// True only when the type has a list with at least one entry.
        /// </summary>
        public bool HasCachedItems(Type type)
        {
            return allOther.ContainsKey(type) && allOther[type].Count > 0;
        }

        /// <summary>
        /// Unlike GetCachedItems, never returns null: it creates and stores an empty list for an
        /// unknown type, so callers can add to the result directly.
        /// </summary>
        public List<MonoBehaviour> ForceCachedItemsList(Type type)
        {
            if (!allOther.ContainsKey(type))
                allOther[type] = new List<MonoBehaviour>();
            return allOther[type];
        }

        /// <summary>
        /// Sets main before the Init calls, because InitAllToys and InitAllSlices write through
        /// main.
        /// </summary>
        protected virtual void Awake()
        {
            main = this;
            InitAllToys();
            InitAllSlices();
            InitAllSkyLanterns();
        }

        /// <summary>
        /// Destroys the previous folder, then rebuilds in a fixed order. GenerateSlots must run
        /// first because every later step finds slots through GetSlot. Bottles, flowerbeds and
        /// obstacles run before boxes and so take a contested cell first. GenerateGround runs
        /// before GenerateChips, which leaves ground-bomb cells alone because they already hold
        /// their powerup.
        /// </summary>
        public virtual void CreateField(Field f, Match3Level.FieldData fd)
        {
            // Destroy is deferred to the end of the frame, so the old folder still exists while
            // GenerateSlots builds the new one; the slots map is reset there rather than here.
            RemoveField();
            field = f;
            fieldData = fd;
            GenerateSlots();
            GenerateWater();
            GenerateJelly();
            GenerateGnomes();
            GenerateBottles();
            GenerateFlowerbeds();
            GenerateObstacles();
            GenerateWalls();
            GenerateTransporters();
            GenerateGround();
            GenerateChips();
            GenerateLizards();
            GenerateHoney();
            GeneratePortals();
            GenerateCollectors();
            GenerateBlocks();
            GenerateGoodsKits();
            GenerateBeehives();
            GenerateBigToys();
        }

        /// <summary>
        /// The slot folder is made in the active scene (the garden's, under the puzzle loaded on
        /// top of it), so it goes with the field's assistant when the puzzle's scene is unloaded,
        /// before its slots run another frame.
        /// </summary>
        protected virtual void OnDestroy()
        {
            RemoveFieldImmediate();
        }

        /// <summary>
        /// The bool cast uses Unity's object check, which is false for a null or already destroyed
        /// folder. Destroy removes the folder only at the end of the current frame.
        /// </summary>
        public virtual void RemoveField()
        {
            if ((bool)slotFolder)
                Destroy(slotFolder);
        }

        /// <summary>
        /// Destroys the folder at once, unlike RemoveField; OnDestroy relies on that.
        /// </summary>
        public virtual void RemoveFieldImmediate()
        {
            if ((bool)slotFolder)
                DestroyImmediate(slotFolder);
        }

        /// <summary>
        /// Creates a new slot folder and a slot for each cell that exists or holds water. It
        /// records each slot by (x, y) in the slots map and in allSlots, grows the bounds, and only
        /// then initialises the slots.
        /// </summary>
        public virtual void GenerateSlots()
        {
            slotFolder = new GameObject();
            slotFolder.name = "Slots";
            // Fresh collections are made on every call, so lists from an earlier board are dropped
            // rather than merged.
            allSlots = new List<Slot>();
            var slotPosition = slotFolder.transform.position;
            LastSlot = new Dictionary<int, int>();
            slots.Clear();
            // The box starts as a zero-size point at the folder origin, so the origin is always
            // inside it even when no slot sits there.
            _fieldBounds = new Bounds(slotPosition, Vector3.zero);
            for (var x = 0; x < field.width; x++)
            {
                // Registers column x once per build with the session's impuls collection, starting
                // at false.
                SessionAssistant.Instance.impuls.Add(x, false);
                for (var y = 0; y < field.height; y++)
                {
                    // Field row y reads data row height - y - 1, so the data's first row becomes
                    // the top of the field. Example: with height 9, y = 0 reads data row 8 and y =
                    // 8 reads data row 0.
                    var cell = fieldData.GetCell(x, field.height - y - 1);
                    // Water cells get a slot even when the cell is not marked as existing, so
                    // later steps can place water and obstacles on them.
                    field.slots[x, y] = cell.exists || cell.isWater;
                    if (field.slots[x, y])
                    {
                        var iSlotPosition = Vector3.zero;
                        iSlotPosition.x = GetSlotPosX(x);
                        iSlotPosition.y = GetSlotPosY(y);
                        // Only slot centres are added, so the box covers centre to centre and not
                        // the slots' visual edges.
                        _fieldBounds.Encapsulate(iSlotPosition);
                        var slot = ContentAssistant.main.GetItem<Slot>("SlotEmpty", iSlotPosition);
                        slot.name = "Slot_" + x + "x" + y;
                        // y counts up from 0, so the first slot found in a column is its lowest.
                        // Example: slots at y = 2..8 give LastSlot[x] = 2.
                        if (!LastSlot.ContainsKey(x)) LastSlot.Add(x, y);
                        slot.transform.parent = slotFolder.transform;
                        slot.x = x;
                        slot.y = y;
                        slots.Add(new Vector2(x, y), slot);
                        allSlots.Add(slot);

                        // A born-point cell gets a SlotGenerator component on its slot.
                        if (cell.isBornPoint)
                        {
                            slot.gameObject.AddComponent<SlotGenerator>();
                        }

                        slot.emtySlot = true;
                        slot.passable = cell.passable;
                    }
                }
            }
            // Stores the centre relative to the folder so that the static bounds can re-add the
            // folder's current position.
            _fieldBounds.center = _fieldBounds.center - slotPosition;

            // Runs after the loop, so every slot is already in the slots map when any slot
            // initialises.
            foreach (var slot in allSlots)
            {
                slot.Initialize();
            }
        }

        /// <summary>
        /// Centres the columns on slotsOffsetX. Example: width 9 with spacing 0.885 gives x = 0 at
        /// -0.885 * 4 + 0.2 = -3.34 and x = 4 at 0.2.
        /// </summary>
        public float GetSlotPosX(int x)
        {
            return -slotIterativeOffsetX * (0.5f * (field.width - 1) - x) + slotsOffsetX;
        }

        /// <summary>
        /// Same centring for rows. Example: height 9 with spacing 0.855 puts y = 8 at 0.855 * 4 +
        /// slotsOffsetY = 3.42 + slotsOffsetY.
        /// </summary>
        public float GetSlotPosY(int y)
        {
            return -slotIterativeOffsetY * (0.5f * (field.height - 1) - y) + slotsOffsetY;
        }

        /// <summary>
        /// Writes field.water for every cell and creates a Water object under each water slot, then
        /// initialises them only once all are created.
        /// </summary>
        public virtual void GenerateWater()
        {
            allWaters.Clear();
            GameObject waterObject;
            Slot slot;
            Water water;

            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);

                    // Written for every cell, slot or not, so field.water matches the level even
                    // where no Water object is made.
                    field.water[x, y] = cell.isWater;

                    if (field.slots[x, y] && field.water[x, y])
                    {
                        slot = GetSlot(x, y);
                        waterObject = ContentAssistant.main.GetItem("Water");
                        waterObject.transform.position = slot.transform.position;
                        waterObject.name = "Water_" + x + "x" + y;
                        waterObject.transform.parent = slot.transform;
                        water = waterObject.GetComponent<Water>();
                        water.slot = slot;
                        allWaters.Add(water);
                    }
                }
            }

            foreach (var wtr in allWaters)
            {
                wtr.Initialize();
            }
        }

        /// <summary>
        /// Copies each cell's tunerGround into field.jellies and puts a Jelly of that level on each
        /// slot with a positive value.
        /// </summary>
        public virtual void GenerateJelly()
        {
            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);

                    field.jellies[x, y] = cell.tunerGround;

                    if (field.slots[x, y] && field.jellies[x, y] > 0)
                    {
                        Slot slot = GetSlot(x, y);
                        GameObject jellyObject = ContentAssistant.main.GetItem("Jelly");
                        jellyObject.transform.position = slot.transform.position;
                        jellyObject.name = "Jelly_" + x + "x" + y;
                        jellyObject.transform.parent = slot.transform;
                        Jelly jelly = jellyObject.GetComponent<Jelly>();
                        jelly.level = field.jellies[x, y];
                        jelly.slot = slot;
                        slot.SetJelly(jelly);
                        jelly.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Places gnomes from the treasures list, spanning a rectangle of cells from the start
        /// slot, and marks every covered cell in field.gnomes.
        /// </summary>
        public virtual void GenerateGnomes()
        {
            GameObject gameObject;
            Slot slot;
            var id = 0;
            Gnome gnome = null;


            if (fieldData.treasures != null && fieldData.treasures.Length > 0)
            {
                for (int i = 0; i < fieldData.treasures.Length; ++i)
                {
                    var type = fieldData.treasures[i].type;

                    // A negative type is skipped; the gnome id counter then advances only for
                    // gnomes actually placed.
                    if (type < 0)
                    {
                        continue;
                    }

                    var startX = fieldData.treasures[i].x;
                    var startY = fieldData.treasures[i].y;

                    slot = GetSlot(startX, startY);

                    // No slot at the start cell means no gnome, and nothing is marked for that
                    // entry.
                    if (slot == null)
                    {
                        continue;
                    }

                    gameObject = ContentAssistant.main.GetItem("Gnome");
                    gameObject.name = "Gnome_" + type;

                    gnome = gameObject.GetComponent<Gnome>();
                    gnome.id = id++;
                    gnome.startX = startX;
                    gnome.startY = startY;
                    gnome.type = type;

                    var rotated = false;

                    // An even type lies horizontally and an odd type vertically. Example: type 2
                    // gives size 1 and covers startX..startX+3 by startY..startY+1 (4 x 2). Type 3
                    // gives size 1 and covers startX..startX+1 by startY..startY+3 (2 x 4).
                    if (type % 2 == 0)
                    {
                        gnome.size = type / 2;
                        gnome.endX = startX + (gnome.size * 2 + 1);
                        gnome.endY = startY + gnome.size;
                        rotated = true;
                    }
                    else
                    {
                        gnome.size = (type - 1) / 2;
                        gnome.endX = startX + gnome.size;
                        gnome.endY = startY + (gnome.size * 2 + 1);
                    }

                    gnome.transform.position = slot.transform.position;
                    gnome.transform.parent = slot.transform;

                    // The rectangle bounds are inclusive, so a size-0 horizontal gnome (type 0)
                    // still marks two cells.
                    for (int j = gnome.startX; j <= gnome.endX; ++j)
                    {
                        for (int k = gnome.startY; k <= gnome.endY; ++k)
                        {
                            field.gnomes[j, k] = 1;
                        }
                    }

                    // For even types, startX + type + 1 equals endX. Example: type 2 gives startX
                    // + 3. So the rotated gnome is moved onto the slot at the far end of its span
                    // after turning 90 degrees.
                    if (rotated)
                    {
                        var fixedPos = GetSlot(gnome.startX + type + 1, gnome.startY).transform.position;
                        gnome.transform.Rotate(new Vector3(0, 0, 90));
                        gnome.transform.position = fixedPos;
                    }

                    gnome.Initialize();
                }
            }
        }

        /// <summary>
        /// Builds lawnmowers, boxes, stones and egg chickens on cells that carry a box. It skips
        /// ground cells and any cell whose field.blocks was already claimed by an earlier step.
        /// </summary>
        public virtual void GenerateBlocks()
        {
            GameObject gameObject;
            Slot slot;
            int level = 0;
            Block block;
            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);
                    // A color of 29 always makes a lawnmower. It sets field.blocks to the mower's
                    // level without the claimed-cell check used below, and the cell gets nothing
                    // else from this method.
                    if (cell.color == 29)
                    {
                        var lawnmower = GetNewLawnmower(cell);
                        Slot mowerSlot = GetSlot(x, y);
                        lawnmower.transform.SetParent(mowerSlot.transform, false);
                        lawnmower.transform.position = mowerSlot.transform.position;
                        lawnmower.slot = mowerSlot;
                        mowerSlot.SetBlock(lawnmower);
                        field.blocks[x, y] = lawnmower.level;
                        lawnmower.Initialize();
                        continue;
                    }
                    level = cell.boxLevel;
                    // The cell's box string must be present for anything further to be built here.
                    bool isBox = !string.IsNullOrEmpty(cell.box);

                    if (!isBox)
                    {
                        continue;
                    }

                    bool isGround = !string.IsNullOrEmpty(cell.ground);

                    // Cells that also carry ground are left to GenerateGround, which marked
                    // field.blocks for them.
                    if (isGround)
                    {
                        continue;
                    }

                    bool isStone = !string.IsNullOrEmpty(cell.stone);

                    // A positive value means an earlier step (bottles, flowerbeds, obstacles or
                    // ground) already owns the cell. The error is logged only when the box has a
                    // level and DebugMode2 is on.
                    if (field.blocks[x, y] > 0)
                    {
                        if (level > 0 && ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogErrorFormat("[FieldAssistant.GenerateBlocks] Bad field data: block already exist!, {0},{1}", x, y);
                        }
                        continue;
                    }

                    field.blocks[x, y] = level;

                    string assetName = string.Empty;

                    // The chicken flag takes priority over stone; otherwise a stone string picks
                    // Stone and anything else picks Block.
                    bool isEggChicken = !string.IsNullOrEmpty(cell.chicken);

                    if (isEggChicken)
                    {
                        assetName = "EggChicken";
                    }
                    else
                    {
                        assetName = isStone ? "Stone" : "Block";
                    }


                    // A box with level 0 writes 0 to field.blocks and produces no object.
                    if (field.slots[x, y] && field.blocks[x, y] > 0)
                    {
                        slot = GetSlot(x, y);
                        gameObject = ContentAssistant.main.GetItem(assetName);
                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = assetName + "_" + x + "x" + y;
                        gameObject.transform.parent = slot.transform;
                        block = gameObject.GetComponent<Block>();
                        block.slot = slot;
                        block.level = field.blocks[x, y];
                        block.color = cell.boxColor;
                        block.Initialize();
                        slot.SetBlock(block);
                        // A blister is added under the box only if the slot has none yet.
                        if (cell.blister > 0 && slot.GetBlister() == null)
                        {
                            GetNewBlister(x, y, slot.transform.position);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Turns cells with any positive goodsKit value into a goods-kit chip, then reshades slot
        /// gravity once the whole field is done.
        /// </summary>
        public virtual void GenerateGoodsKits()
        {
            GameObject gameObject;
            Slot slot;
            GoodsKit goodsKit;

            for (var i = 0; i < field.width; i++)
            {
                for (var j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(i, field.height - j - 1);

                    int[] goods = new int[]
                    {
                        cell.goodsKit1,
                        cell.goodsKit2,
                        cell.goodsKit3,
                        cell.goodsKit4,
                        cell.goodsKit5
                    };

                    // A kit exists when at least one of the five goods values is positive.
                    bool isKit = cell.goodsKit1 > 0 || cell.goodsKit2 > 0 || cell.goodsKit3 > 0 || cell.goodsKit4 > 0 || cell.goodsKit5 > 0;

                    if (isKit == false)
                    {
                        continue;
                    }

                    slot = GetSlot(i, j);
                    // A goodsKitCover of 0 picks the one-cover asset; any other value picks the
                    // three-cover asset.
                    string asset = cell.goodsKitCover == 0 ? "GoodsKitOneCover" : "GoodsKitThreeCover";
                    gameObject = ContentAssistant.main.GetItem(asset);
                    gameObject.transform.position = slot.transform.position;
                    gameObject.name = asset + "_" + i + "x" + j;

                    goodsKit = gameObject.GetComponent<GoodsKit>();
                    slot.SetGoodsKit(goodsKit);

                    goodsKit.slot = slot;
                    // Each goods value is shifted down by one. Example: [3, 0, 0, 0, 1] becomes
                    // [2, -1, -1, -1, 0].
                    goodsKit.goods = Array.ConvertAll(goods, value => value - 1);
                    Chip chip = gameObject.GetComponent<Chip>();
                    // The kit object also carries a Chip component; it is given id 18 and set as
                    // the slot's chip, taking the place GenerateChips gave id 19.
                    chip.id = 18;
                    GetSlot(i, j).SetChip(chip);
                    goodsKit.Initialize();

                    // Locks are placed only on coral-free cells without an existing Lock;
                    // otherwise a blister is considered, again only if the slot has none.
                    if (cell.locks > 0 && cell.coral == 0 && slot.GetLock() == null)
                    {
                        GetNewLock(i, j, slot.transform.position, cell.locks);
                    }
                    else if (cell.blister > 0 && slot.GetBlister() == null)
                    {
                        GetNewBlister(i, j, slot.transform.position);
                    }
                }
            }

            SlotGravity.Reshading();
        }

        /// <summary>
        /// Places a flowerbed on fountain cells whose field.blocks is still unclaimed, with its
        /// asset and Id taken from the cell color.
        /// </summary>
        public virtual void GenerateFlowerbeds()
        {
            GameObject gameObject;
            Slot slot;
            Flowerbed block;
            int level;

            for (var i = 0; i < field.width; i++)
            {
                for (var j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(i, field.height - j - 1);
                    // Fountain cells get level 1 and all others 0, and the 0 is still written into
                    // field.blocks below.
                    level = cell.isChipsFountain ? 1 : 0;

                    // Cells already claimed are left alone; the error is logged only when this
                    // cell also wanted a flowerbed and DebugMode2 is on.
                    if (field.blocks[i, j] > 0)
                    {
                        if (level > 0 && ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogError("[FieldAssistant.GenerateFlowerbeds] Bad field data: block already exist!");
                        }
                        continue;
                    }

                    field.blocks[i, j] = level;

                    if (field.slots[i, j] && level > 0)
                    {
                        slot = GetSlot(i, j);
                        // The asset name is "Flowerbed0" followed by the color. Example: color 2
                        // gives "Flowerbed02".
                        gameObject = ContentAssistant.main.GetItem("Flowerbed0" + cell.color);

                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = "Flowerbed0" + cell.color + "_" + i + "x" + j;
                        gameObject.transform.parent = slot.transform;

                        block = gameObject.GetComponent<Flowerbed>();
                        slot.SetBlock(block);
                        // Negative colors are clamped to 0 for the Id, though the asset name above
                        // uses the raw color.
                        block.Id = Mathf.Max(0, cell.color);
                        block.slot = slot;
                        block.Initialize();
                    }
                }
            }

            SlotGravity.Reshading();
        }

        /// <summary>
        /// Follows the same claim rule as GenerateFlowerbeds, keyed on isChipsFountainWell and
        /// always using the "Well" asset.
        /// </summary>
        public virtual void GenerateWells()
        {
            GameObject gameObject;
            Slot slot;
            Well block;
            int level;

            for (var i = 0; i < field.width; i++)
            {
                for (var j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(i, field.height - j - 1);
                    level = cell.isChipsFountainWell ? 1 : 0;

                    if (field.blocks[i, j] > 0)
                    {
                        if (level > 0 && ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogError("[FieldAssistant.GenerateFlowerbeds] Bad field data: block already exist!");
                        }
                        continue;
                    }

                    field.blocks[i, j] = level;

                    if (field.slots[i, j] && level > 0)
                    {
                        slot = GetSlot(i, j);
                        gameObject = ContentAssistant.main.GetItem("Well");

                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = "Well_" + i + "x" + j;
                        gameObject.transform.parent = slot.transform;

                        block = gameObject.GetComponent<Well>();
                        slot.SetBlock(block);
                        block.Id = cell.color;
                        block.slot = slot;
                        block.Initialize();
                    }
                }
            }

            SlotGravity.Reshading();
        }

        /// <summary>
        /// Puts an Obstacle on every water cell whose field.blocks is unclaimed; the slot's
        /// passable flag comes from the cell.
        /// </summary>
        public virtual void GenerateObstacles()
        {
            GameObject gameObject;
            Slot slot;
            Obstacle block;
            int level;

            for (var i = 0; i < field.width; i++)
            {
                for (var j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(i, field.height - j - 1);
                    // Obstacles are tied to water, so a water cell ends up with both a Water
                    // object from GenerateWater and an Obstacle.
                    level = cell.isWater ? 1 : 0;

                    if (field.blocks[i, j] > 0)
                    {
                        if (level > 0 && ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogError("[FieldAssistant.GenerateObstacles] Bad field data: block already exist!");
                        }
                        continue;
                    }

                    field.blocks[i, j] = level;

                    if (field.slots[i, j] && level > 0)
                    {
                        slot = GetSlot(i, j);
                        gameObject = ContentAssistant.main.GetItem("Obstacle");

                        gameObject.name = "Obstacle_" + i + "x" + j;

                        block = gameObject.GetComponent<Obstacle>();

                        slot.passable = cell.passable;

                        // An impassable obstacle slot also loses gravity.
                        if (!slot.passable)
                        {
                            slot.gravity = false;
                        }

                        if (block)
                        {
                            slot.SetObstacle(block);
                        }

                        gameObject.transform.position = slot.transform.position;
                        gameObject.transform.parent = slot.transform;

                        block.Initialize();
                    }
                }
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Copies climberBornPoint into field.lizard and puts a LizardHole with the cell's climber
        /// color and plus values on each such slot.
        /// </summary>
        public virtual void GenerateLizards()
        {
            GameObject gameObject;
            Slot slot;
            LizardHole lh;

            for (var x = 0; x < field.width; x++)
            {
                for (var y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);
                    field.lizard[x, y] = cell.climberBornPoint;
                    if (field.slots[x, y] && field.lizard[x, y])
                    {
                        slot = GetSlot(x, y);

                        gameObject = ContentAssistant.main.GetItem("LizardHole");
                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = "LizardHole_" + x + "x" + y;

                        gameObject.transform.parent = slot.transform;
                        lh = gameObject.GetComponent<LizardHole>();
                        lh.slot = slot;
                        lh.color = cell.climberColor;
                        lh.plus = cell.climberPlus;

                        lh.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Marks exit-point cells with 1 in field.collectors and gives each such slot a Collector.
        /// </summary>
        public virtual void GenerateCollectors()
        {
            GameObject gameObject;
            Slot slot;
            Collector col;

            for (int x = 0; x < field.width; x++)
            {
                for (int y = 0; y < field.height; y++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);
                    field.collectors[x, y] = cell.isExitPoint ? 1 : 0;
                    if (field.slots[x, y] && field.collectors[x, y] > 0)
                    {
                        slot = GetSlot(x, y);
                        gameObject = ContentAssistant.main.GetItem("Collector");
                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = "Collector_" + x + "x" + y;

                        gameObject.transform.parent = slot.transform;
                        col = gameObject.GetComponent<Collector>();
                        slot.SetCollector(col);
                        col.slot = slot;
                        col.Initialize();
                    }
                }
            }
        }

        /// <summary>
        /// Collects conveyor cells, orders them by conveyor index and then by step, and links the
        /// pieces of each index into a ring through Prev and Next.
        /// </summary>
        public virtual void GenerateTransporters()
        {
            Slot slot;
            List<int[]> transporterCells = new List<int[]>();
            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);
                    if (field.slots[x, y])
                    {
                        if (cell.conveyerIdx > 0)
                        {
                            field.transporters[x, y] = cell.conveyerIdx;
                            // Each entry holds index, step, a tile flag (0 for tile, 1 otherwise),
                            // x and y; the sort reads entries 0 and 1, and the slot lookup reads 3
                            // and 4.
                            transporterCells.Add(new int[] { cell.conveyerIdx, cell.conveyerStep, cell.conveerIsTile ? 0 : 1, x, y });
                        }
                    }
                }
            }
            if (transporterCells.Count == 0) return;
            // Example: entries (2,1), (1,5), (1,0) sort to (1,0), (1,5), (2,1). Index 1 then forms
            // one group and index 2 another.
            transporterCells.Sort((int[] a, int[] b) =>
            {
                if (a[0] != b[0])
                    return a[0] - b[0];
                else
                    return a[1] - b[1];
            });
            List<List<Transporter>> transporters_grouped = new List<List<Transporter>>();
            List<Transporter> transporters = new List<Transporter>();
            for (int i = 0; i < transporterCells.Count; i++)
            {
                // A new group starts when the index changes; this relies on the sort having made
                // equal indexes adjacent.
                if (transporters.Count > 0 && transporters[0].TransportId != transporterCells[i][0])
                {
                    transporters_grouped.Add(transporters);
                    transporters = new List<Transporter>();
                }
                slot = GetSlot(transporterCells[i][3], transporterCells[i][4]);
                var transporter = ContentAssistant.main.GetItem<Transporter>("Transporter");
                transporter.TransportId = transporterCells[i][0];
                transporter.slot = slot;
                transporter.transform.SetParent(slot.transform, false);
                slot.SetTransporter(transporter);
                transporters.Add(transporter);
            }
            transporters_grouped.Add(transporters);
            foreach (List<Transporter> transporters_each in transporters_grouped)
            {
                // The ends are joined first and the loop links the middle. Example: A, B, C give
                // A→B→C→A, and a single piece is its own Prev and Next. The first piece, with the
                // lowest step, is marked Main.
                transporters_each[0].Prev = transporters_each[transporters_each.Count - 1];
                transporters_each[transporters_each.Count - 1].Next = transporters_each[0];
                transporters_each[0].Main = true;
                for (int i = 0; i < transporters_each.Count; i++)
                {
                    if (i > 0)
                    {
                        transporters_each[i].Prev = transporters_each[i - 1];
                    }
                    if (i < transporters_each.Count - 1)
                    {
                        transporters_each[i].Next = transporters_each[i + 1];
                    }
                }

            }
            // Initialisation waits until every ring is fully linked, so no piece initialises with
            // a missing neighbour.
            foreach (List<Transporter> transporters_each in transporters_grouped)
            {
                foreach (Transporter transporter in transporters_each)
                {
                    transporter.Initialize();
                }
            }
        }

        /// <summary>
        /// Builds vertical walls between columns and horizontal walls between rows, parenting each
        /// to the slot at its lower-left cell.
        /// </summary>
        public virtual void GenerateWalls()
        {
            GameObject gameObject;
            Wall wall;
            Vector3 position;
            List<Wall> walls = new List<Wall>();
            for (int x = 0; x < field.width - 1; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    var currentCell = fieldData.GetCell(x, field.height - y - 1);
                    var nextCell = x + 1 > field.width - 1 ? null : fieldData.GetCell(x + 1, field.height - y - 1);

                    // A wall exists if either cell claims it: this cell's right side or the next
                    // column's left side.
                    field.wallsV[x, y] = currentCell.wallRight || ((nextCell != null) && nextCell.wallLeft);

                    if (field.wallsV[x, y])
                    {
                        position = Vector3.zero;
                        // With width - 2 in place of width - 1, the x lands half a spacing to the
                        // right of column x's grid centre. Example: width 9 and x = 0 give -0.885
                        // * 3.5 = -3.0975, halfway toward column 1.
                        position.x = -slotIterativeOffsetX * (0.5f * (field.width - 2) - x);
                        position.y = -slotIterativeOffsetY * (0.5f * (field.height - 1) - y);
                        gameObject = ContentAssistant.main.GetItem("Wall", position);
                        gameObject.transform.position = position;
                        gameObject.name = "WallV_" + x + "x" + y;

                        // The wall hangs under slot (x, y); GetSlot returns null where that cell
                        // has no slot.
                        gameObject.transform.parent = GetSlot(x, y).transform;
                        wall = gameObject.GetComponent<Wall>();
                        wall.x = x;
                        wall.y = y;
                        wall.h = false;
                        walls.Add(wall);
                    }
                }
            }

            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height - 1; ++y)
                {
                    var currentCell = fieldData.GetCell(x, field.height - y - 1);
                    var nextCell = y + 1 > field.height - 1 ? null : fieldData.GetCell(x, field.height - (y + 1) - 1);

                    // A wall between rows y and y + 1 exists if this cell's top or the row above's
                    // bottom claims it.
                    field.wallsH[x, y] = currentCell.wallTop || ((nextCell != null) && nextCell.wallBottom);

                    if (field.wallsH[x, y])
                    {
                        position = Vector3.zero;
                        position.x = -slotIterativeOffsetX * (0.5f * (field.width - 1) - x);
                        // height - 2 puts the wall half a spacing above row y, and the -90 degree
                        // rotation lays the wall sprite horizontally.
                        position.y = -slotIterativeOffsetY * (0.5f * (field.height - 2) - y);
                        gameObject = ContentAssistant.main.GetItem("Wall", position, Quaternion.Euler(0, 0, -90));
                        gameObject.name = "WallH_" + x + "x" + y;
                        gameObject.transform.parent = GetSlot(x, y).transform;
                        wall = gameObject.GetComponent<Wall>();
                        wall.x = x;
                        wall.y = y;
                        wall.h = true;
                        walls.Add(wall);
                    }
                }
            }
            foreach (var wl in walls)
            {
                wl.Initialize();
            }
        }

        /// <summary>
        /// The first pass turns cell data into an id for every cell in field.chips.
        /// FirstChipGeneration then runs on the field. The second pass reads ids back with
        /// field.GetChip and spawns matching pieces, locks, blisters and ice.
        /// </summary>
        public virtual void GenerateChips()
        {
            for (var x = 0; x < field.width; x++)
            {
                for (var y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    int chipId;
                    // Lawnmower cells (color 29) and cells marked empty get -1.
                    if (cell.color == 29 || cell.empty)
                    {
                        chipId = -1;
                    }
                    else
                    {
                        List<int> chipsIds = new List<int>
                            {
                                0,
                                1,
                                2,
                                3,
                                4,
                                5,
                                6,
                                7,
                                8,
                                9,
                                11,
                                50,
                                51,
                                52,
                                53,
                                54,
                                55,
                                61,
                                64,
                                63,
                                60,
                                62,
                                65,
                                70,
                                71,
                                72,
                                73,
                                200,
                                201,
                                202,
                                203,
                                204,
                                205,
                                206
                            };
                        // A color in the list becomes color + 1 and any other color becomes 0.
                        // Example: color 3 gives 4 and color 50 gives 51, while color 10 is not
                        // listed and gives 0.
                        chipId = chipsIds.Contains(cell.color) ? cell.color + 1 : 0;
                    }

                    // A box with a level holds no chip when its box string is empty or
                    // "BOX_EMPTY".
                    if (cell.boxLevel > 0)
                    {
                        if (string.IsNullOrEmpty(cell.box) || cell.box == "BOX_EMPTY")
                            chipId = -1;
                    }

                    // The overrides below run in order and the last match wins. Example: a
                    // non-tile conveyor cell that also has goods gets 19, not 21.
                    if (cell.conveyerIdx > 0 && !cell.conveerIsTile)
                        chipId = 21;

                    if (cell.goodsKit1 > 0 || cell.goodsKit2 > 0 || cell.goodsKit3 > 0 || cell.goodsKit4 > 0 || cell.goodsKit5 > 0)
                    {
                        chipId = 19;
                    }

                    // Water without a conveyor holds no chip, even if an earlier rule set an id.
                    if (cell.conveyerIdx == 0 && cell.isWater)
                        chipId = -1;

                    field.chips[x, y] = chipId;
                }
            }

            // Runs between the two passes; the second pass reads ids with field.GetChip rather
            // than from the values written above.
            field.FirstChipGeneration();

            for (var x = 0; x < field.width; x++)
            {
                for (var y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);

                    // Cells flagged passable are skipped, so this pass spawns pieces only on cells
                    // whose passable flag is false.
                    if (cell.passable)
                        continue;

                    var chipId = field.GetChip(x, y);

                    // With no chip, only a blister may be placed.
                    if (chipId < 0)
                    {
                        if (cell.blister > 0)
                        {
                            GetNewBlister(x, y, GetSlot(x, y).transform.position);
                        }
                        continue;
                    }
                    if (chipId == 20)
                    {
                        GetNewEmptyChip(x, y, new Vector3(0, 2f, 0));
                    }
                    else
                    {
                        int locksLevel = 0;

                        // lockPow 5 is the value every GetNew method here reads as "place a
                        // blister" instead of a lock. Real locks are used only on coral-free
                        // cells, otherwise a blister flag gives 5.
                        if (cell.locks > 0 && cell.coral == 0)
                            locksLevel = cell.locks;
                        else if (cell.blister > 0)
                            locksLevel = 5;

                        // Coral cells record 0, because their locks go to the honey built by
                        // GenerateHoney.
                        field.lockchip[x, y] = cell.coral > 0 ? 0 : cell.locks;

                        // The branches below are checked in order, so a climber born point or an
                        // explosion type wins over the chip id.
                        if (cell.climberBornPoint)
                        {
                            GetNewLizard(x, y, new Vector3(0, 2f, 0), chipId);
                        }
                        else if (cell.exploidType > 0)
                        {
                            // exploidType values from 10 up make a rainbow, which takes ice but no
                            // lock; values 1 to 9 go to AddPowerup.
                            if (cell.exploidType >= 10)
                            {
                                GetNewRainbow(x, y, new Vector3(0, 2f, 0), false, cell.ice);
                            }
                            else
                            {
                                // GenerateGround already placed the powerup for these ground kinds
                                // under soil, so nothing more is spawned.
                                if (cell.ground == "GROUND_WITH_BOMB" || cell.ground == "GROUND_WITH_FIRECRACKER")
                                {
                                    continue;
                                }

                                AddPowerup(x, y, cell.exploidType, locksLevel, cell.ice);
                            }
                        }
                        else if (chipId == 11)
                        {
                            GetNewFirework(x, y, new Vector3(0, 2f, 0), cell.helpBonusColor);
                        }
                        else if (chipId == 8)
                        {
                            GetNewCap(x, y, new Vector3(0, 2f, 0), cell.countFreeMoves, locksLevel, cell.ice);
                        }
                        else if (chipId == 50 || chipId == 51 || chipId == 52 || chipId == 53 || chipId == 54 || chipId == 55)
                        {
                            GetNewToy(x, y, new Vector3(0, 2f, 0), chipId, locksLevel);
                        }
                        else if (chipId == 70 || chipId == 71 || chipId == 72 || chipId == 73)
                        {
                            GetNewSlice(x, y, new Vector3(0, 2f, 0), chipId, locksLevel);
                        }
                        else if (chipId == 200 || chipId == 201 || chipId == 202 || chipId == 203 || chipId == 204 || chipId == 205 || chipId == 206)
                        {
                            GetNewSkyLanterns(x, y, new Vector3(0, 2f, 0), chipId, locksLevel);
                        }
                        else if (chipId == 6)
                        {
                            GetNewAcorn(x, y, new Vector3(0, 2f, 0), locksLevel, cell.ice);
                        }
                        else if (Utils.IsTimerTile(chipId))
                        {
                            // The chip id is cast to a chip type; the moves count and ice come
                            // from the cell.
                            GetNewTimerBomb(x, y, new Vector3(0, 2f, 0), (Constants.ChipType)chipId, cell.timerBombMovesCount, locksLevel, cell.ice);
                        }
                        else if (chipId < 6)
                        {
                            // Ids below 6 and id 10 share the simple-chip path, which clamps the
                            // id into its pool range.
                            GetNewSimpleChip(x, y, new Vector3(0, 2f, 0), chipId, locksLevel, cell.ice);
                        }
                        else if (chipId == 10)
                        {
                            GetNewSimpleChip(x, y, new Vector3(0, 2f, 0), chipId, locksLevel, cell.ice);
                        }
                        else if (chipId == 18)
                        {
                            // Goods kits are built by GenerateGoodsKits, so this branch only logs
                            // in debug mode.
                            if (ResourceManager.GetGeneralSettings().DebugMode)
                            {
                                Debug.Log("GoodsKit");
                            }
                        }
                        else
                        {
                            if (ResourceManager.GetGeneralSettings().DebugMode)
                            {
                                Debug.Log("No chip with id: " + chipId);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Copies each cell's coral into field.honey, makes a Honey on each such slot and locks it
        /// when the cell has locks, then initialises all and reshades gravity.
        /// </summary>
        public virtual void GenerateHoney()
        {
            Slot slot;
            Honey honey;
            List<Honey> accupents = new List<Honey>();

            for (var x = 0; x < field.width; x++)
            {
                for (var y = 0; y < field.height; y++)
                {
                    var cell = fieldData.GetCell(x, field.height - y - 1);
                    field.honey[x, y] = cell.coral;
                    if (field.slots[x, y] && field.honey[x, y] > 0)
                    {
                        slot = GetSlot(x, y);
                        honey = GetNewHoney(x, y, slot.transform.position);
                        // The Lock object and the honey's lock power are both set only when the
                        // slot has no Lock yet.
                        if (cell.locks > 0 && slot.GetLock() == null)
                        {
                            honey.SetLockPower(cell.locks);
                            GetNewLock(x, y, slot.transform.position, cell.locks);
                        }

                        accupents.Add(honey);

                    }
                }
            }
            foreach (var ac in accupents)
            {
                ac.Initialize();
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Makes a Portal for each cell with a non-zero portalIdx and pairs portals whose ids are
        /// opposite signs.
        /// </summary>
        public virtual void GeneratePortals()
        {
            List<Portal> portals = new List<Portal>();
            Slot slot;
            GameObject portalGameObject;
            Portal portal;
            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);
                    field.portals[x, y] = cell.portalIdx;
                    if (field.slots[x, y] && field.portals[x, y] != 0)
                    {
                        slot = GetSlot(x, y);
                        portalGameObject = ContentAssistant.main.GetItem("Portal");
                        portalGameObject.name = "Portal_" + x + "x" + y;
                        portalGameObject.transform.position = slot.transform.position;
                        portalGameObject.transform.SetParent(slot.transform);

                        portal = portalGameObject.GetComponent<Portal>();
                        slot.SetPortal(portal);
                        portal.slot = slot;
                        portal.id = field.portals[x, y];
                        portals.Add(portal);
                    }
                }
            }
            // Example: ids 3 and -3 link to each other, while a portal with no opposite number
            // stays unconnected. With duplicate ids, the later matches overwrite Connected.
            foreach (var portal1 in portals)
            {
                foreach (var portal2 in portals)
                {
                    if (portal1.id == -portal2.id)
                    {
                        portal1.Connected = portal2;
                        portal2.Connected = portal1;
                        break;
                    }
                }
            }
            foreach (var prt in portals)
            {
                prt.Initialize();
            }
        }

        /// <summary>
        /// For cells with ground and no stone, either hides a powerup under soil or builds a Ground
        /// chip that holds jewels and stones.
        /// </summary>
        public virtual void GenerateGround()
        {
            allGrounds.Clear();
            GameObject gameObject;
            Slot slot;
            Ground ground;

            for (int x = 0; x < field.width; ++x)
            {
                for (int y = 0; y < field.height; ++y)
                {
                    Match3Level.CellData cell = fieldData.GetCell(x, field.height - y - 1);

                    if (field.slots[x, y] && !string.IsNullOrEmpty(cell.ground) &&
                                                     string.IsNullOrEmpty(cell.stone))
                    {
                        // "DOUBLE_DIAMONDS" also contains "DIAMONDS", so the checks below test the
                        // double forms first; otherwise a double would count as single.
                        bool isDiamonds = cell.ground.IndexOf("DIAMONDS") != -1;
                        bool isDoubleDiamonds = cell.ground.IndexOf("DOUBLE_DIAMONDS") != -1;
                        bool isStones = cell.ground.IndexOf("STONES") != -1;
                        bool isDoubleStones = cell.ground.IndexOf("DOUBLE_STONES") != -1;

                        // These two ground kinds produce only the powerup and soil: no Ground
                        // chip, no field.blocks mark and no entry in allGrounds.
                        if (cell.ground == "GROUND_WITH_BOMB" || cell.ground == "GROUND_WITH_FIRECRACKER")
                        {
                            Chip addPowerup;

                            // The bomb is placed with exploidType and covered by soil with
                            // power 1. AddPowerup returns null for types it rejects, and SetShell
                            // would then throw.
                            addPowerup = AddPowerup(x, y, cell.exploidType, 0, 0);
                            Shell soil = ContentAssistant.main.GetItem<Shell>("Soil");
                            soil.SetPower(1);
                            addPowerup.SetShell(soil);
                            continue;
                        }

                        // Marking the cell claims it, so later box and bomb logic treats it as
                        // occupied.
                        field.blocks[x, y] = 1;
                        slot = GetSlot(x, y);
                        gameObject = ContentAssistant.main.GetItem("Ground");
                        gameObject.name = "Ground";
                        gameObject.transform.position = slot.transform.position;
                        gameObject.transform.SetParent(slot.transform);
                        Chip chip = gameObject.GetComponent<Chip>();
                        slot.SetChip(chip);

                        ground = gameObject.GetComponent<Ground>();
                        // With no diamond or stone text in the string, the Ground keeps its
                        // defaults.
                        if (isDoubleDiamonds)
                        {
                            ground.SetJewels(2);
                        }
                        else if (isDiamonds)
                        {
                            ground.SetJewels(1);
                        }

                        if (isDoubleStones)
                        {
                            ground.SetLockPower(2);
                        }
                        else if (isStones)
                        {
                            ground.SetLockPower(1);
                        }
                        allGrounds.Add(ground);
                    }
                }
            }
            foreach (var grnd in allGrounds)
            {
                grnd.Initialize();
            }
        }

        /// <summary>
        /// Places a bottle on coral-free cells whose isCow value is positive, using that value as
        /// the block level, unless field.blocks was already claimed.
        /// </summary>
        public virtual void GenerateBottles()
        {
            GameObject gameObject;
            Slot slot;
            Block block;
            int level = 0;

            for (var i = 0; i < field.width; i++)
            {
                for (var j = 0; j < field.height; j++)
                {
                    Match3Level.CellData cell = fieldData.GetCell(i, field.height - j - 1);
                    // Coral cells force level 0 whatever their isCow value, so honey cells never
                    // get bottles.
                    level = cell.coral <= 0 ? cell.isCow : 0;

                    if (field.blocks[i, j] > 0)
                    {
                        if (level > 0 && ResourceManager.GetGeneralSettings().DebugMode2)
                        {
                            Debug.LogError("[FieldAssistant.GenerateBottles] Bad field data: block already exist!");
                        }
                        continue;
                    }

                    field.blocks[i, j] = level;

                    if (field.slots[i, j] && field.blocks[i, j] > 0)
                    {
                        slot = GetSlot(i, j);
                        gameObject = ContentAssistant.main.GetItem("Bottle");
                        gameObject.transform.position = slot.transform.position;
                        gameObject.name = "Bottle_" + i + "x" + j;
                        gameObject.transform.parent = slot.transform;
                        block = gameObject.GetComponent<Block>();
                        slot.SetBlock(block);
                        block.slot = slot;
                        block.level = field.blocks[i, j];

                        block.Initialize();
                    }
                }
            }
            SlotGravity.Reshading();
        }

        /// <summary>
        /// Builds each listed beehive through BeehivePart and does nothing when the list is null.
        /// </summary>
        public virtual void GenerateBeehives()
        {
            if (fieldData.beehives == null)
            {
                return;
            }

            foreach (var beehive_data in fieldData.beehives)
            {
                BeehivePart.GenerateFullBeehive(beehive_data, main);
            }
        }

        /// <summary>
        /// Builds each listed big toy through BigToyPart and does nothing when the list is null.
        /// </summary>
        public virtual void GenerateBigToys()
        {
            if (fieldData.bigToys == null)
            {
                return;
            }

            foreach (var bigToy_data in fieldData.bigToys)
            {
                BigToyPart.GenerateFullBigToy(bigToy_data, main);
            }
        }

        /// <summary>
        /// Draws an id from ChipSet and routes it to the matching GetNew method. Fireworks get a
        /// random simple-chip id, and timer tiles get 10 moves.
        /// </summary>
        public Chip GetNewRandomChip(int x, int y, Vector3 position)
        {
            var randomId = ChipSet.GetRandomChipId();
            switch (randomId)
            {
                case 0:
                case 1:
                case 2:
                case 3:
                case 4:
                case 5:
                case 10:
                    return GetNewSimpleChip(x, y, position, randomId);
                case 6:
                    return GetNewAcorn(x, y, position);
                case 11:
                    return GetNewFirework(x, y, position, ChipSet.GetRandomSimpleChipId());
                case 50:
                case 51:
                case 52:
                case 53:
                case 54:
                case 55:
                    return GetNewToy(x, y, position, randomId);
                case 70:
                case 71:
                case 72:
                case 73:
                    return GetNewSlice(x, y, position, randomId);
                case 200:
                case 201:
                case 202:
                case 203:
                case 204:
                case 205:
                case 206:
                    return GetNewSkyLanterns(x, y, position, randomId);
                default:
                    // Ids matching no case and no timer tile yield null, so callers must handle a
                    // missing chip.
                    if (Utils.IsTimerTile(randomId))
                    {
                        return GetNewTimerBomb(x, y, position, (Constants.ChipType)randomId, 10);
                    }

                    return null;
            }
        }

        /// <summary>
        /// Takes a berry from its pool, spawns it at position and, unless dontSet is true, puts it
        /// in slot (x, y). Optional ice and a lock or blister follow.
        /// </summary>
        public Chip GetNewSimpleChip(int x, int y, Vector3 position, int id, int lockPow = 0, int shellPow = 0, bool dontSet = false)
        {
            // The id doubles as a pool index and is clamped to 0..7. Example: id 10 uses pool 7,
            // and -1 uses pool 0.
            id = Mathf.Clamp(id, 0, 7);

            try
            {
                SimpleChip simpleChip = PoolManager.Instance.Berry_Pools[id].GetObject();
                Chip chip = simpleChip.GetChip();
                simpleChip.Spawn(null, position);

                // With dontSet the chip is spawned but not placed in a slot; the lock and blister
                // steps still look up slot (x, y).
                if (!dontSet)
                {
                    GetSlot(x, y).SetChip(chip);
                }

                if (shellPow > 0)
                {
                    Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                    shell.SetPower(shellPow);
                    chip.SetShell(shell);
                }

                if (lockPow == 5)
                {
                    GetNewBlister(x, y, GetSlot(x, y).transform.position);
                }
                else if (lockPow > 0)
                {
                    GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
                }

                return chip;
            }
            catch (Exception ex)
            {
                // Any exception during spawning is logged and turned into a null result instead of
                // being thrown.
                if (ResourceManager.GetGeneralSettings().DebugMode2)
                {
                    Debug.Log("GetNewSimpleChip Exception. ChipId " + id);
                }
                Debug.Log(ex.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Builds an EmptyChip from ContentAssistant rather than a pool and places it in the slot
        /// without parenting it.
        /// </summary>
        public Chip GetNewEmptyChip(int x, int y, Vector3 position)
        {
            GameObject gameObject = ContentAssistant.main.GetItem("EmptyChip");
            gameObject.transform.position = position;
            gameObject.name = "EmptyChip";
            Chip chip = gameObject.GetComponent<Chip>();
            GetSlot(x, y).SetChip(chip);

            return chip;
        }

        /// <summary>
        /// Returns null without spawning when the slot already holds a Toy chip.
        /// </summary>
        public Chip GetNewToy(int x, int y, Vector3 position, int id, int lockPow = 0)
        {
            var slot = GetSlot(x, y);

            Chip otherChip = slot.GetChip();

            if (otherChip && otherChip.chipType == "Toy")
            {
                return null;
            }

            // The id becomes a pool index. Example: 53 becomes pool 3.
            id %= 50;

            Toy toy = PoolManager.Instance.Toy_Pools[id].GetObject();
            toy.Spawn(null, position);
            Chip chip = toy.GetChip();
            slot.SetChip(chip);

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Spawns a cap from its pool and sets its moves count. Ice and a lock or blister are added
        /// before Initialize, so initialisation sees them.
        /// </summary>
        public Chip GetNewCap(int x, int y, Vector3 position, int fm, int lockPow = 0, int shellPow = 0)
        {
            Cap cap = PoolManager.Instance.Cap_Pool.GetObject();
            cap.Spawn(null, position);
            cap.name = "Cap";
            Chip chip = cap.GetChip();
            GetSlot(x, y).SetChip(chip);

            Cap cap_logic = cap.GetComponent<Cap>();
            cap_logic.MovesCount = fm;

            if (shellPow > 0)
            {
                Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                shell.SetPower(shellPow);
                chip.SetShell(shell);
            }

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            cap_logic.Initialize();

            return chip;
        }

        /// <summary>
        /// Spawns an acorn from its pool into slot (x, y), then adds optional ice and a lock or
        /// blister.
        /// </summary>
        public Chip GetNewAcorn(int x, int y, Vector3 position, int lockPow = 0, int shellPow = 0)
        {
            Acorn acorn = PoolManager.Instance.Acorn_Pool.GetObject();

            acorn.Spawn(null, position);
            acorn.name = "AcornChip";
            Chip chip = acorn.GetChip();
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                shell.SetPower(shellPow);
                chip.SetShell(shell);
            }

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Spawns a cannon bomb into slot (x, y) with no lock or ice.
        /// </summary>
        public Chip GetNewCannonBomb(int x, int y, Vector3 position)
        {
            CannonBomb cannonbomb = PoolManager.Instance.CannonBomb_Pool.GetObject();
            cannonbomb.Spawn(null, position);
            cannonbomb.name = "CannonBomb";
            Chip chip = cannonbomb.GetChip();
            GetSlot(x, y).SetChip(chip);

            return chip;
        }

        public Chip GetNewTimerBomb(int x, int y, Vector3 position, Constants.ChipType chipType, int movesCount, int lockPow = 0, int shellPow = 0)
        {
            // The chip type's remainder after 60 picks the pool. Example: 63 uses pool 3.
            var colorIndex = ((int)chipType) % 60;
            TimerBomb timerBomb = PoolManager.Instance.TimerBomb_Pools[colorIndex].GetObject();
            timerBomb.Spawn(null, position);
            timerBomb.name = string.Format("{0}: {1}", "TimerBomb", chipType.ToString());
            timerBomb.SetMovesCount(movesCount);
            Chip chip = timerBomb.GetChip();
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                shell.SetPower(shellPow);
                chip.SetShell(shell);
            }

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// The id is used directly as the lizard pool index.
        /// </summary>
        public Chip GetNewLizard(int x, int y, Vector3 position, int id)
        {
            Lizard lizard = PoolManager.Instance.Lizard_Pools[id].GetObject();
            lizard.Spawn(null, position);
            lizard.name = "Lizard" + id;
            Chip chip = lizard.GetChip();
            GetSlot(x, y).SetChip(chip);

            return chip;
        }

        /// <summary>
        /// Hides the slot's current chip before putting a beehive part in its place; the caller
        /// assembles the parts.
        /// </summary>
        public BeehivePart GetNewBeehivePart(int x, int y, Vector3 position)
        {
            var slot = GetSlot(x, y);

            if (slot.GetChip())
            {
                slot.GetChip().HideChip();
            }

            var beehivePart = PoolManager.Instance.BeehivePart_Pool.GetObject();
            beehivePart.Spawn(null, position);
            beehivePart.name = "BeehivePart";

            var beehiveScript = beehivePart.gameObject.GetComponent<BeehivePart>();
            slot.SetChip(beehiveScript.GetChip());
            return beehiveScript;
        }

        /// <summary>
        /// Same replacement as GetNewBeehivePart, with id choosing the big-toy pool.
        /// </summary>
        public BigToyPart GetNewBigToyPart(int x, int y, Vector3 position, int id)
        {
            var slot = GetSlot(x, y);

            if (slot.GetChip())
            {
                slot.GetChip().HideChip();
            }

            var bigToy = PoolManager.Instance.BigToyPart_Pools[id].GetObject();
            bigToy.Spawn(null, position);
            bigToy.name = "BigToyPart";

            var bigToyScript = bigToy.gameObject.GetComponent<BigToyPart>();
            slot.SetChip(bigToyScript.GetChip());
            return bigToyScript;
        }

        /// <summary>
        /// Returns null when the slot already holds a Slice chip; otherwise the id becomes a pool
        /// index. Example: 72 becomes pool 2.
        /// </summary>
        public Chip GetNewSlice(int x, int y, Vector3 position, int id, int lockPow = 0)
        {
            var slot = GetSlot(x, y);

            Chip otherChip = slot.GetChip();

            if (otherChip && otherChip.chipType == "Slice")
            {
                return null;
            }

            id %= 70;

            Slice slice = PoolManager.Instance.Slice_Pools[id].GetObject();
            slice.Spawn(null, position);
            Chip chip = slice.GetChip();
            slot.SetChip(chip);

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Returns null when the slot already holds a SkyLanterns chip; otherwise the id becomes a
        /// pool index. Example: 204 becomes pool 4.
        /// </summary>
        public Chip GetNewSkyLanterns(int x, int y, Vector3 position, int id, int lockPow = 0)
        {
            var slot = GetSlot(x, y);

            Chip otherChip = slot.GetChip();

            if (otherChip && otherChip.chipType == "SkyLanterns")
            {
                return null;
            }

            id %= 200;

            SkyLanterns sky = PoolManager.Instance.SkyLanterns_Pools[id].GetObject();
            sky.Spawn(null, position);
            Chip chip = sky.GetChip();
            slot.SetChip(chip);

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            return chip;
        }

        /// <summary>
        /// Spawns honey under the slot's transform, links it to the slot and initialises it before
        /// returning.
        /// </summary>
        public Honey GetNewHoney(int x, int y, Vector3 position)
        {
            Slot slot = GetSlot(x, y);
            Honey honey = PoolManager.Instance.Honey_Pool.GetObject();

            honey.Spawn(slot.transform, position);
            honey.name = "Honey_" + x + "x" + y;
            Honey honey2 = honey.gameObject.GetComponent<Honey>();
            honey2.slot = slot;
            honey2.Initialize();
            return honey2;
        }

        /// <summary>
        /// Parents first with worldPositionStays false, then sets the world position, so the result
        /// is the given position whatever the parent's transform.
        /// </summary>
        public Ground GetNewGround(int x, int y, Vector3 position)
        {
            Slot slot = GetSlot(x, y);
            GameObject gameObject = ContentAssistant.main.GetItem("Ground");
            gameObject.transform.SetParent(slot.transform, false);
            gameObject.transform.position = position;
            gameObject.name = "Ground";
            Chip chip = gameObject.GetComponent<Chip>();
            slot.SetChip(chip);
            Ground ground = gameObject.GetComponent<Ground>();
            ground.Initialize();

            return ground;
        }

        /// <summary>
        /// Creates a Lock of the given power under slot (x, y) and registers it with the slot.
        /// </summary>
        public Lock GetNewLock(int x, int y, Vector3 position, int lockPow = 1)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("GET LOCK");
            }

            Slot slot = GetSlot(x, y);
            GameObject gameObject = ContentAssistant.main.GetItem("Lock");
            gameObject.transform.SetParent(slot.transform, false);
            gameObject.transform.position = position;
            gameObject.name = "Lock_" + x + "x" + y;
            Lock lock2 = gameObject.GetComponent<Lock>();
            lock2.slot = slot;
            lock2.power = lockPow;
            slot.SetLock(lock2);

            lock2.Initialize();
            return lock2;
        }

        /// <summary>
        /// Creates a Blister under slot (x, y) and registers it with the slot; the position is set
        /// after parenting.
        /// </summary>
        public Blister GetNewBlister(int x, int y, Vector3 position)
        {
            Slot slot = GetSlot(x, y);
            GameObject gameObject = ContentAssistant.main.GetItem("Blister");
            gameObject.transform.SetParent(slot.transform, false);
            gameObject.transform.position = position;
            gameObject.name = "Blister_" + x + "x" + y;
            Blister blister = gameObject.GetComponent<Blister>();
            blister.slot = slot;
            slot.SetBlister(blister);
            blister.Initialize();
            return blister;
        }

        /// <summary>
        /// The id argument becomes the firework's Id: GenerateChips passes the cell's
        /// helpBonusColor and GetNewRandomChip a random simple-chip id.
        /// </summary>
        public Chip GetNewFirework(int x, int y, Vector3 position, int id)
        {
            var slot = GetSlot(x, y);
            Firework firework = PoolManager.Instance.Firework_Pool.GetObject();
            firework.Spawn(slot.transform, position);
            firework.name = "Firework";
            Chip chip = firework.GetChip();
            slot.SetChip(chip);
            Firework logic = firework.GetComponent<Firework>();
            logic.Id = id;
            logic.Initialize();
            return chip;
        }

        /// <summary>
        /// Copies the cell's lawnmower settings onto a new mower. The caller parents it, sets its
        /// slot and initialises it.
        /// </summary>
        private Lawnmower GetNewLawnmower(Match3Level.CellData cellData)
        {
            GameObject gameObject = ContentAssistant.main.GetItem("Lawnmower");
            gameObject.name = "Lawnmower";

            Lawnmower lawnmower = gameObject.GetComponent<Lawnmower>();
            lawnmower.color = cellData.color;
            lawnmower.targetColor = cellData.lawnmowerTargetColor;
            lawnmower.activateCount = cellData.lawnmowerBottleCount;
            lawnmower.speed = cellData.lawnmowerSpeed;
            lawnmower.direction = (Lawnmower.MoveDirection)cellData.lawnmowerDirection;
            return lawnmower;
        }

        /// <summary>
        /// Maps a count to an explosion type. Example: 9 or more gives 4, 7 or 8 gives 3, and 5 or
        /// 6 gives 1 or 2 at random because the upper bound of Random.Range is exclusive. Below 5
        /// gives -1, which GetNewBombByExploidType turns into null.
        /// </summary>
        public int GetBonusExploidTypeForWayCount(int wayCount)
        {
            if (wayCount >= 9)
                return 4;
            if (wayCount >= 7)
                return 3;
            if (wayCount >= 5)
                return UnityEngine.Random.Range(1, 3);

            return -1;
        }

        /// <summary>
        /// Spawns the bomb for a 1-based explosion type from the bomb pools, places it in slot (x,
        /// y), then adds ice, a lock or blister, and line flipping.
        /// </summary>
        public Chip GetNewBombByExploidType(int x, int y, Vector3 position, int exploidType, int lockPow = 0, int shellPow = 0)
        {
            if (exploidType < 0)
                return null;
            // Valid types run from 1 to the pool count; 0 or anything larger yields null.
            if (exploidType == 0 || exploidType > PoolManager.Instance.Bomb_Pools.Count)
            {
                if (ResourceManager.GetGeneralSettings().DebugMode)
                {
                    Debug.Log("Invalid bomb exploidType: " + exploidType);
                }
                return null;
            }

            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("id: " + (exploidType - 1).ToString());
            }
            // Types are 1-based and pools 0-based. Example: exploidType 2 takes pool 1.
            BombBase bombBase = PoolManager.Instance.Bomb_Pools[exploidType - 1].GetObject();
            bombBase.comboHintShow = false;
            Chip chip = bombBase.GetChip();
            bombBase.Spawn(null, position);
            GetSlot(x, y).SetChip(chip);

            if (shellPow > 0)
            {
                Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                shell.SetPower(shellPow);
                chip.SetShell(shell);
            }

            if (lockPow == 5)
            {
                GetNewBlister(x, y, GetSlot(x, y).transform.position);
            }
            else if (lockPow > 0)
            {
                // The bomb's view is scaled by its lock scale before the lock is added; blistered
                // bombs are not scaled.
                bombBase.chipView.transform.localScale *= bombBase.GetLockScale();
                GetNewLock(x, y, GetSlot(x, y).transform.position, lockPow);
            }

            BombLine bombLine = bombBase as BombLine;
            if (bombLine != null)
            {
                // A horizontal line bomb flips in the left half and a vertical one in the bottom
                // half. Example: width 9 gives width / 2 = 4 in integer division, so columns 0 to
                // 3 flip.
                bool lineFlip = (x < width / 2 && bombLine.lineDirection == Match3Engine.BombLine.Directions.Horisontal) ||
                    (y < height / 2 && bombLine.lineDirection == Match3Engine.BombLine.Directions.Vertical);

                if (bombBase is BombLine)
                    ((BombLine)bombBase).SetFlip(lineFlip);
            }

            return chip;
        }

        /// <summary>
        /// Spawns a rainbow from its pool, places it unless dontSet is true, and adds ice when
        /// shellPow is positive.
        /// </summary>
        public Chip GetNewRainbow(int x, int y, Vector3 position, bool dontSet = false, int shellPow = 0)
        {
            Rainbow rainbow = PoolManager.Instance.Rainbow_Pool.GetObject();
            rainbow.Spawn(null, position);
            Chip chip = rainbow.GetChip();

            if (!dontSet)
            {
                GetSlot(x, y).SetChip(chip);
            }

            if (0 < shellPow)
            {
                Shell shell = ContentAssistant.main.GetItem<Shell>("Ice");
                shell.SetPower(shellPow);
                chip.SetShell(shell);
            }

            return chip;
        }

        /// <summary>
        /// Hides the slot's current chip and spawns the bomb at the slot's own position and
        /// coordinates.
        /// </summary>
        public Chip AddPowerup(int x, int y, int exploidType, int lockPow = 0, int shellPow = 0)
        {
            Slot slot = GetSlot(x, y);

            if (slot.GetChip())
                slot.GetChip().HideChip();

            return GetNewBombByExploidType(slot.x, slot.y, slot.transform.position, exploidType, lockPow, shellPow);
        }

        /// <summary>
        /// Picks the replaceable slot closest to the pointer and turns it into a powerup with no
        /// lock or ice; returns null when no slot qualifies.
        /// </summary>
        public Chip ReplaceNearMouseChipToPowerup(int exploidType, bool simple)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("REPLACE TO PA " + exploidType);
            }

            Slot slot = GetNearMouseSlotToReplaceChip(simple);
            if (slot != null)
            {
                return AddPowerup(slot.x, slot.y, exploidType, 0, 0);
            }
            return null;
        }

        /// <summary>
        /// Like ReplaceNearMouseChipToPowerup, but the slot is chosen at random.
        /// </summary>
        public Chip ReplaceRandomChipToPowerup(int exploidType, bool simple)
        {
            if (ResourceManager.GetGeneralSettings().DebugMode)
            {
                Debug.Log("REPLACE TO PA " + exploidType);
            }

            Slot slot = GetRandomSlotToReplaceChip(simple);
            if (slot != null)
            {
                return AddPowerup(slot.x, slot.y, exploidType, 0, 0);
            }

            return null;
        }

        /// <summary>
        /// The existing chip is matched away with ProcessMatch(false) before the cannon bomb is
        /// placed.
        /// </summary>
        public Chip ReplaceSlotToCannonBomb(Slot slot)
        {
            if (slot == null)
                return null;

            Chip chip = slot.GetChip();
            if (chip)
            {
                slot.ProcessMatch(false);
            }

            return GetNewCannonBomb(slot.x, slot.y, slot.transform.position);
        }

        /// <summary>
        /// Requires swap potential, and the predicate makes the neighbour test look for a neighbour
        /// with a chip that is not already a rainbow.
        /// </summary>
        public Chip ReplaceRandomChipToRainbow()
        {
            Slot slot = GetRandomSlotToReplaceChip(true, true, true, s => s.GetChip() && s.GetChip().powerup != Chip.PowerupType.Rainbow);

            if (slot != null)
            {
                slot.GetChip().HideChip();
                return GetNewRainbow(slot.x, slot.y, slot.transform.position, false, 0);
            }

            return null;
        }

        /// <summary>
        /// Draws slots at random with repeats and keeps distinct ones that CanReplaceChip accepts.
        /// count is capped at the number of slots.
        /// </summary>
        public List<Slot> GetRandomSlots(int count, bool simple, bool withoutTransporters = false, bool withLocked = false)
        {
            var totalSlots = allSlots.Count;

            if (count > totalSlots)
            {
                count = totalSlots;
            }

            List<Slot> gotSlots = new List<Slot>();

            var iterationCount = 0;

            while (gotSlots.Count < count)
            {
                // Fewer eligible slots than count would loop forever, so the search stops after
                // 1000 draws and returns what it has. Example: asking for 5 with 3 eligible
                // returns those 3.
                if (++iterationCount > 1000)
                {
                    Debug.LogError("More than 1000 random find iterations!!!");
                    break;
                }

                Slot slot = allSlots[UnityEngine.Random.Range(0, totalSlots)];

                if (!gotSlots.Contains(slot) && SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters, withLocked))
                {
                    gotSlots.Add(slot);
                }
            }

            return gotSlots;
        }

        public Slot GetNearMouseSlotToReplaceChip(bool simple, bool withoutTransporters = false, bool swapPotencial = false, Predicate<Slot> extraCond = null)
        {
            // Works on a copy of allSlots, so changes to allSlots during the scan do not affect
            // it.
            List<Slot> slots = new List<Slot>(allSlots);
            Slot result = null;
            float minDistance = float.MaxValue;
            // Screen-to-world uses the main camera, and distances are measured in 3D, so the z of
            // the converted point counts too.
            var wPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);

            foreach (var slot in slots)
            {
                if (SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters))
                {
                    float distance = Vector3.Distance(slot.transform.position, wPos);
                    if (distance < minDistance)
                    {
                        minDistance = distance;
                        result = slot;
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the random slot to replace chip.
        /// </summary>
        /// <returns>The random slot to replace chip.</returns>
        /// <param name="simple">If set to <c>true</c> simple.</param>
        /// <param name="withoutTransporters">If set to <c>true</c> without transporters.</param>
        /// <param name="swapPotencial">If set to <c>true</c> swap potencial.</param>
        /// <param name="extraCond">Extra cond.</param>
        public Slot GetRandomSlotToReplaceChip(bool simple = true, bool withoutTransporters = false, bool swapPotencial = false, Predicate<Slot> extraCond = null)
        {
            // Draws from a copy without putting slots back, so each slot is tested at most once
            // and the loop ends when the copy is empty.
            var slotcopy = new List<Slot>(allSlots);
            while (slotcopy.Count > 0)
            {
                Slot slot = slotcopy.GetRandom();
                // A null entry in allSlots ends the search with null.
                if (!slot)
                    return null;

                slotcopy.Remove(slot);
                if (SessionAssistant.CanReplaceChip(slot, simple, withoutTransporters))
                {
                    // With swap potential, the slot qualifies only if a neighbour passes;
                    // neighbours are tried left, right, top, then bottom. extraCond, when given,
                    // replaces CanReplaceChip for the neighbour test.
                    if (swapPotencial)
                    {
                        if (slot.leftSlot != null &&
                            (extraCond != null
                                ? extraCond(slot.leftSlot)
                                : SessionAssistant.CanReplaceChip(slot.leftSlot, simple, withoutTransporters)))
                            return slot;

                        if (slot.rightSlot != null && (extraCond != null
                                                           ? extraCond(slot.rightSlot)
                                                           : SessionAssistant.CanReplaceChip(slot.rightSlot, simple, withoutTransporters)))
                            return slot;

                        if (slot.topSlot != null && (extraCond != null
                                                        ? extraCond(slot.topSlot)
                                                        : SessionAssistant.CanReplaceChip(slot.topSlot, simple, withoutTransporters)))
                            return slot;

                        if (slot.bottomSlot != null && (extraCond != null
                                                           ? extraCond(slot.bottomSlot)
                                                           : SessionAssistant.CanReplaceChip(slot.bottomSlot, simple, withoutTransporters)))
                            return slot;

                    }
                    else
                    {
                        return slot;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Narrows allSlots with filter, then tries candidates in random order until one meets
        /// condition. Returns null when none match or the filter leaves nothing.
        /// </summary>
        public Slot GetRandomSlot(Predicate<Slot> filter, Predicate<Slot> condition)
        {
            List<Slot> tried = new List<Slot>();
            List<Slot> suitable = new List<Slot>();
            Slot target = null;

            foreach (var s in allSlots)
            {
                if (filter(s))
                    suitable.Add(s);
            }

            var total = suitable.Count;

            if (total <= 0)
                return target;

            target = suitable[UnityEngine.Random.Range(0, total)];

            while (true)
            {
                if (tried.Count >= total)
                    return null;

                // Redraws until an untried candidate comes up; the check above guarantees one
                // exists, so this ends.
                while (tried.Contains(target))
                {
                    target = suitable[UnityEngine.Random.Range(0, total)];
                }

                tried.Add(target);

                if (condition(target))
                    break;
            }

            return target;
        }

        /// <summary>
        /// Checks field.GetSlot first, because the slots map would throw for a cell without a slot;
        /// returns null when there is no field or no slot.
        /// </summary>
        public Slot GetSlot(int x, int y)
        {
            if (field != null)
            {
                if (field.GetSlot(x, y))
                {
                    return slots[new Vector2(x, y)];
                }
            }
            return null;
        }

        /// <summary>
        /// Passes straight to the field, so field must already be set.
        /// </summary>
        public bool GetWater(int x, int y)
        {
            return field.GetWater(x, y);
        }

        public bool GetHoney(int x, int y)
        {
            return field.GetHoney(x, y);
        }

        public int GetTransporters(int x, int y)
        {
            return field.GetTransporters(x, y);
        }

        /// <summary>
        /// Steps one cell toward side using the offsets from Utils, then returns that neighbour or
        /// null if no slot is there.
        /// </summary>
        public Slot GetNearSlot(int x, int y, Side side)
        {
            var offsetX = Utils.SideOffsetX(side);
            var offsetY = Utils.SideOffsetY(side);

            if (field.GetSlot(x + offsetX, y + offsetY))
            {
                return slots[new Vector2(x + offsetX, y + offsetY)];
            }

            return null;
        }

        /// <summary>
        /// Same lookup as GetSlot, returning the slot's chip, which can itself be null.
        /// </summary>
        public Chip GetChip(int x, int y)
        {
            if (field.GetSlot(x, y))
            {
                return slots[new Vector2(x, y)].GetChip();
            }

            return null;
        }
        public Jelly GetJelly(int x, int y)
        {
            if (field.GetSlot(x, y))
            {
                return slots[new Vector2(x, y)].GetJelly();
            }
            return null;
        }
        public Block GetBlock(int x, int y)
        {
            if (field.GetSlot(x, y))
            {
                return slots[new Vector2(x, y)].GetBlock();
            }
            return null;
        }

        /// <summary>
        /// Collects the slots of standard or timer tiles whose id matches by remainder after 60,
        /// skipping slots still waiting for a chip or covered by honey.
        /// </summary>
        public List<Slot> GetOneColorChipSlots(int id, Action<Chip> suitableChipAction = null)
        {
            var result = new List<Slot>();

            foreach (var chip in allChips)
            {
                // Example: id 63 and id 3 both give remainder 3, so a timer tile and a plain tile
                // of the same colour both match.
                var chipCondition = (Utils.IsTimerTile(chip.id) || Utils.IsStandardTile(chip.id)) && (chip.id % 60) == (id % 60);

                if (chipCondition && chip.parentSlot && chip.parentSlot.slot && chip.parentSlot.slot.waitChip <= 0 && !chip.parentSlot.slot.GetHoney())
                {
                    result.Add(chip.parentSlot.slot);

                    // The callback runs once for each chip whose slot is added.
                    if (suitableChipAction != null)
                        suitableChipAction(chip);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the largest group of placed berries by chip id, or null when none are placed.
        /// </summary>
        public IGrouping<int, SimpleChip> GetMostCountSimpleChipsGroup()
        {
            var berries = new List<SimpleChip>(main.allBerries);

            // Works on a copy and drops berries that are null, chipless or not in a slot, so
            // allBerries itself is not changed.
            berries.RemoveAll(berry => berry == null || berry.GetChip() == null || berry.GetChip().parentSlot == null);

            var groupedBerries = berries.GroupBy(chip => chip.GetChip().id);
            // OrderByDescending keeps ties in first-appearance order, so among equal counts the id
            // seen first in allBerries wins.
            var mostCountGroup = groupedBerries.OrderByDescending(Enumerable.Count).FirstOrDefault();

            return mostCountGroup;
        }
    }
}
