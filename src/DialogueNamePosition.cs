/// <summary>
/// Which name plate of the dialogue window shows the speaker's name. Left is 0, the default.
/// </summary>
public enum DialogueNamePosition
{
    Left,
    Right,
    SecondRight
}
