namespace Match3Engine
{
    /// <summary>
    /// Creator mark of a cell where new chips are born.
    /// </summary>
    public class CreatorBurnPoint : CreatorItem
    {
    }
}
