namespace Match3Level
{
    /// <summary>
    /// Ids of the obstacles a cell can hold, as CellData.GetBlockerIds reports them.
    /// </summary>
    public enum ObstacleId
    {
        DRAGON_HOACH_CAGE = 1,
        DRAGON_ICE_COVER = 2,
        DRAGON_LOCK = 3,
        DRAGON_BLOCK_STONE = 4,
        DRAGON_SLIPPER = 5,
        TRANSPORT = 6,
        DRAGON_BOX = 7,
        STABILIZATOR = 8,
        DRAGON_CORAL = 9,
        SPIDER = 10,
        TERRAIN = 11
    }
}
