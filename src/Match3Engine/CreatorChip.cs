namespace Match3Engine
{
    /// <summary>
    /// Creator mark of a plain chip placed on a cell.
    /// </summary>
    public class CreatorChip : CreatorItem
    {
    }
}
