/// <summary>
/// A part of the game that hears the game's reset, its start and level changes.
/// </summary>
public interface IGameUnit
{
    void OnGameReset();
    void OnGameStart();
    void OnLevelChanged(string levelName);
}
