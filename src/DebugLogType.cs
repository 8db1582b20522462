/// <summary>
/// Log categories that DebugLogSettings switches on and off one by one.
/// </summary>
public enum DebugLogType
{
    Important,
    Saves,
    UI,
    Achievement,
    Advertisement,
    DeviceInfo,
    LevelLoadController
}
