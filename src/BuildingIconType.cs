/// <summary>
/// The icon shown over a building: the build timer, or the button that finishes the build.
/// </summary>
public enum BuildingIconType
{
    BuildingState,
    WaitingForButton
}
