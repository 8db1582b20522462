namespace Match3Engine
{
    /// <summary>
    /// Creator mark of a locked cell.
    /// </summary>
    public class CreatorLockedPoint : CreatorItem
    {
    }
}
