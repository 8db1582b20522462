namespace Match3Engine
{
    /// <summary>
    /// The grid data of a level: which cells exist and the chip id (-1 none, 0 random, else id + 1
    /// until FirstChipGeneration resolves them) and obstacle levels per cell.
    /// </summary>
    public class Field
    {
        public int width;
        public int height;
        public bool[,] slots;
        public int[,] chips;
        public int[,] blocks;
        public int[,] lockchip;
        public int[,] jellies;
        public int[,] gnomes;
        public int[,] honey;
        public int[,] portals;
        public int[,] transporters;
        public int[,] collectors;
        public bool[,] water;
        public bool[,] lizard;
        public bool[,] wallsH;
        public bool[,] wallsV;

        public Field(int width, int height)
        {
            this.width = width;
            this.height = height;
            slots = new bool[width, height];
            chips = new int[width, height];
            blocks = new int[width, height];
            lockchip = new int[width, height];
            jellies = new int[width, height];
            gnomes = new int[width, height];
            honey = new int[width, height];
            portals = new int[width, height];
            transporters = new int[width, height];
            collectors = new int[width, height];
            water = new bool[width, height];
            lizard = new bool[width, height];
            wallsH = new bool[width, height];
            wallsV = new bool[width, height];
        }

        private bool Inside(int x, int y)
        {
            return x >= 0 && y >= 0 && x < width && y < height;
        }

        public bool GetSlot(int x, int y) { return Inside(x, y) && slots[x, y]; }
        public int GetChip(int x, int y) { return Inside(x, y) ? chips[x, y] : -1; }
        public bool GetWater(int x, int y) { return Inside(x, y) && water[x, y]; }
        public bool GetHoney(int x, int y) { return Inside(x, y) && honey[x, y] > 0; }
        public int GetTransporters(int x, int y) { return Inside(x, y) ? transporters[x, y] : 0; }

        public void ClearField(int x, int y)
        {
            if (!Inside(x, y))
                return;
            chips[x, y] = -1;
            blocks[x, y] = 0;
            lockchip[x, y] = 0;
            honey[x, y] = 0;
        }

        /// <summary>
        /// Resolves the stored values to chip ids (a cell without a slot holds none): id + 1 becomes id, and 0 (random) becomes a
        /// random colour of the level's chip set.
        /// </summary>
        public void FirstChipGeneration()
        {
            for (int x = 0; x < width; x++)
            {
                for (int y = 0; y < height; y++)
                {
                    if (!slots[x, y])
                        chips[x, y] = -1;
                    if (chips[x, y] < 0)
                        continue;
                    if (chips[x, y] > 0)
                    {
                        chips[x, y]--;
                        continue;
                    }
                    chips[x, y] = ChipSet.GetRandomSimpleChipId();
                }
            }
        }
    }
}
