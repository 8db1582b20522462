/// <summary>
/// Empty virtual hooks for game reset, game start and level change, so subclasses override only the
/// ones they need.
/// </summary>
public class BaseGameUnit : IGameUnit
{
    public virtual void OnGameReset()
    {
    }

    public virtual void OnGameStart()
    {
    }

    public virtual void OnLevelChanged(string levelName)
    {
    }
}
