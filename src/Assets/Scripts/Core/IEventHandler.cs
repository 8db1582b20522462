namespace Assets.Scripts.Core
{
    /// <summary>
    /// Marker of the objects the game's EventManager keeps; Notify calls those that also
    /// implement the notified interface.
    /// </summary>
    public interface IEventHandler
    {
    }
}
