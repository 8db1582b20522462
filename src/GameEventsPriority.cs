/// <summary>
/// Order of queued game events: the queue starts the event with the highest value first, and the
/// earliest one among equals.
/// </summary>
public enum GameEventsPriority
{
    Normal = 0,
    Highest = 100
}
