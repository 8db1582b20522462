namespace Match3Engine.Core.EventSystem
{
    /// <summary>
    /// Marker of the objects the puzzle's EventManager keeps and calls by their other interfaces.
    /// </summary>
    public interface IEventHandler
    {
    }
}
