/// <summary>
/// nameId of windows that code opens by type name.
/// </summary>
public enum UIWindowType
{
    GameUI,
    GameFUE
}
