using System.Collections.Generic;
using UnityEngine;

namespace Match3Engine
{
    /// <summary>
    /// One cell of the field: its place (x, y, bottom row 0), its neighbours, what lies on it
    /// (chip through SlotForChip, block, lock, blister, honey, parts of big pieces, ...) and how
    /// a match, an explosion or a booster reaching the cell is handed to what lies there.
    /// </summary>
    public class Slot : MonoBehaviour
    {
        public int x;
        public int y;
        public bool passable;
        public bool emtySlot;
        public bool gravity = true;
        public bool locked;
        /// <summary>
        /// Above 0 while a chip is on its way into this cell; gravity treats it as taken.
        /// </summary>
        public int waitChip;

        [HideInInspector] public Slot topSlot;
        [HideInInspector] public Slot bottomSlot;
        [HideInInspector] public Slot leftSlot;
        [HideInInspector] public Slot rightSlot;

        /// <summary>
        /// Offsets of the four straight neighbours: top, bottom, right, left.
        /// </summary>
        public readonly int[,] straightSidesOffsets = { { 0, 1 }, { 0, -1 }, { 1, 0 }, { -1, 0 } };

        public Block _block;
        public BeehivePart _beehivePart;
        private BigToyPart _bigToyPart;
        private Lock _lock;
        private Blister _blister;
        private Honey _honey;
        private GoodsKit _goodsKit;
        private Jelly _jelly;
        private Obstacle _obstacle;
        private Transporter _transporter;
        private Portal _portal;
        private Collector _collector;
        private SlotForChip _slotForChip;

        public Slot this[Side side]
        {
            get { return GetNearSlot(side); }
        }

        public SlotForChip SlotForChip
        {
            get
            {
                if (!_slotForChip)
                    _slotForChip = GetComponent<SlotForChip>();
                return _slotForChip;
            }
        }

        /// <summary>
        /// Called once every slot of the field exists: adds the cell's chip holder and gravity and
        /// finds the neighbours.
        /// </summary>
        public void Initialize()
        {
            if (!GetComponent<SlotForChip>())
                gameObject.AddComponent<SlotForChip>();
            if (!GetComponent<SlotGravity>())
                gameObject.AddComponent<SlotGravity>();
            ReInitialize();
        }

        public void ReInitialize()
        {
            topSlot = GetNearSlot(Side.Top);
            bottomSlot = GetNearSlot(Side.Bottom);
            leftSlot = GetNearSlot(Side.Left);
            rightSlot = GetNearSlot(Side.Right);
        }

        public Slot GetNearSlot(Side side)
        {
            return FieldAssistant.main.GetSlot(x + Utils.SideOffsetX(side), y + Utils.SideOffsetY(side));
        }

        public Chip GetChip() { return SlotForChip ? SlotForChip.GetChip() : null; }
        public void SetChip(Chip c) { SlotForChip.SetChip(c); }
        public Block GetBlock() { return _block; }
        public void SetBlock(Block b) { _block = b; }
        public Lock GetLock() { return _lock; }
        public void SetLock(Lock l) { _lock = l; }
        public Blister GetBlister() { return _blister; }
        public void SetBlister(Blister b) { _blister = b; }
        public Honey GetHoney() { return _honey; }
        public void SetHoney(Honey h) { _honey = h; }
        public BigToyPart GetBigToyPart() { return _bigToyPart; }
        public void SetBigToyPart(BigToyPart p) { _bigToyPart = p; }
        public BeehivePart GetBeehivePart() { return _beehivePart; }
        public void SetBeehivePart(BeehivePart p) { _beehivePart = p; }
        public GoodsKit GetGoodsKit() { return _goodsKit; }
        public void SetGoodsKit(GoodsKit g) { _goodsKit = g; }
        public Jelly GetJelly() { return _jelly; }
        public void SetJelly(Jelly j) { _jelly = j; }
        public Obstacle GetObstacle() { return _obstacle; }
        public void SetObstacle(Obstacle o) { _obstacle = o; }
        public Transporter GetTransporter() { return _transporter; }
        public void SetTransporter(Transporter t) { _transporter = t; }
        public Portal GetPortal() { return _portal; }
        public void SetPortal(Portal p) { _portal = p; }
        public Collector GetCollector() { return _collector; }
        public void SetCollector(Collector c) { _collector = c; }

        public Shell GetShell()
        {
            var chip = GetChip();
            return chip ? chip.shell : GetComponentInChildren<Shell>();
        }

        /// <summary>
        /// Whether a wall stands between this cell and the straight neighbour at (nx, ny).
        /// </summary>
        private bool WallTo(int nx, int ny)
        {
            var f = FieldAssistant.main.field;
            if (f == null || f.wallsV == null)
                return false;
            if (ny == y)
            {
                int wx = Mathf.Min(x, nx);
                return wx >= 0 && wx < f.width && f.wallsV[wx, y];
            }
            int wy = Mathf.Min(y, ny);
            return wy >= 0 && wy < f.height && f.wallsH[x, wy];
        }

        private static bool CanJoinWay(Chip c)
        {
            return c && !c.destroing && !c.lockMatch && c.powerup == Chip.PowerupType.Empty
                && (Utils.IsStandardTile(c.id) || Utils.IsTimerTile(c.id));
        }

        /// <summary>
        /// The group a tap here collapses: this cell and every cell joined to it through straight
        /// neighbours (no wall between) whose chips have the same colour. Null when the chip cannot
        /// match or the group has fewer than two chips.
        /// </summary>
        public List<Slot> FindWayForSlot()
        {
            var chip = GetChip();
            if (!CanJoinWay(chip) || _block)
                return null;
            int color = chip.matchColorId;
            var way = new List<Slot> { this };
            for (int i = 0; i < way.Count; i++)
            {
                var s = way[i];
                for (int m = 0; m < straightSidesOffsets.GetLength(0); m++)
                {
                    int nx = s.x + straightSidesOffsets[m, 0], ny = s.y + straightSidesOffsets[m, 1];
                    var n = FieldAssistant.main.GetSlot(nx, ny);
                    if (!n || way.Contains(n) || n._block || s.WallTo(nx, ny))
                        continue;
                    var c = n.GetChip();
                    if (CanJoinWay(c) && c.matchColorId == color)
                        way.Add(n);
                }
            }
            return way.Count >= 2 ? way : null;
        }

        /// <summary>
        /// The bombs joined to this cell's bomb through straight neighbours, this one included;
        /// null when it stands alone.
        /// </summary>
        public List<Slot> FindWayForPowerup(Chip.PowerupType powerup)
        {
            var chip = GetChip();
            if (!chip || chip.powerup != powerup)
                return null;
            var way = new List<Slot> { this };
            for (int i = 0; i < way.Count; i++)
            {
                foreach (var side in Utils.straightSides)
                {
                    var n = way[i].GetNearSlot(side);
                    if (!n || way.Contains(n) || way[i].WallTo(n.x, n.y))
                        continue;
                    var c = n.GetChip();
                    if (c && !c.destroing && c.powerup == powerup && !n.GetLock() && !n.GetBlister())
                        way.Add(n);
                }
            }
            return way.Count >= 2 ? way : null;
        }

        /// <summary>
        /// A match in this cell: a lock or blister takes it and the chip stays; else the chip's
        /// shell or the chip itself does. With checkNear, what lies beside the cell hears of it.
        /// </summary>
        public void ProcessMatch(bool checkNear = true)
        {
            var chip = GetChip();
            if (_blister)
                _blister.Crush();
            else if (_lock)
                _lock.Crush();
            else if (chip)
                chip.ProcessMatchIn();
            if (checkNear)
                ProcessNear(chip);
        }

        private void ProcessNear(Chip source)
        {
            foreach (var side in Utils.straightSides)
            {
                var n = GetNearSlot(side);
                if (!n || WallTo(n.x, n.y))
                    continue;
                if (n._block)
                    n._block.ProcessMatchNear(source);
                else if (n._honey)
                    n._honey.ProcessMatchNear(source);
                else if (n.GetChip())
                    n.GetChip().ProcessMatchNear(source);
            }
        }

        /// <summary>
        /// An explosion reaches this cell: a block, honey, blister or lock takes it first.
        /// </summary>
        public void ProcessExplode()
        {
            if (_block)
            {
                _block.ProcessExplodeIn();
                return;
            }
            if (_honey)
            {
                _honey.ProcessExplodeIn();
                return;
            }
            if (_blister)
            {
                _blister.Crush();
                return;
            }
            if (_lock)
            {
                _lock.Crush();
                return;
            }
            var chip = GetChip();
            if (chip)
                chip.ProcessExplodeIn();
        }

        /// <summary>
        /// A booster hits this cell as an explosion does; blocks may answer it their own way.
        /// </summary>
        public void ProcessBooster(BoosterType booster, bool processNear = false)
        {
            var chip = GetChip();
            if (_block)
                _block.ProcessBooster(booster);
            else if (_honey)
                _honey.ProcessBooster(booster);
            else
                ProcessExplode();
            if (processNear)
                ProcessNear(chip);
        }
    }
}
