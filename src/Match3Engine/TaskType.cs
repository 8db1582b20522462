namespace Match3Engine
{
    /// <summary>
    /// Kinds of level goals that are not colour goals. They share the goal dictionary with colour
    /// ids (0 to 12), so they start above every chip and target id.
    /// </summary>
    public enum TaskType
    {
        StaffCollectCount = 1000,
        CarryChipsCollectCount,
        PlagueClear,
        JellyfishCollectScore,
        Toy1CollectCount, Toy2CollectCount, Toy3CollectCount, Toy4CollectCount, Toy5CollectCount, Toy6CollectCount,
        FlyIslandBeehiveClear,
        Slice1CollectCount, Slice2CollectCount, Slice3CollectCount, Slice4CollectCount,
        Lantern0Collect, Lantern1Collect, Lantern2Collect, Lantern3Collect, Lantern4Collect, Lantern5Collect, LanternAllCollect,
        BigToy1Place, BigToy2Place, BigToy3Place, BigToy4Place, BigToy5Place, BigToy6Place,
        BlisterCollectCount,
        OccupantCollectCount,
        LockCollectCount,
        StoneCollectCount,
        EggChickenCollectCount,
        Character2CollectCount
    }
}
