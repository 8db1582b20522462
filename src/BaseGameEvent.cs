/// <summary>
/// Abstract game event: each construction takes the next number from a static counter as Index, and
/// subclasses supply a name, a Start action and a completion test.
/// </summary>
public abstract class BaseGameEvent
{
    private static int _counter;

    public GameEventsPriority Priority { get; private set; }
    public long Index { get; private set; }

    public BaseGameEvent(GameEventsPriority priority = GameEventsPriority.Normal)
    {
        Index = _counter;
        Priority = priority;
        _counter++;
    }

    public abstract string GetName();
    public abstract void Start();
    public abstract bool IsCompleted();

    public int GetPriorityValue()
    {
        return (int) Priority;
    }
}
