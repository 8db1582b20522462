/// <summary>
/// What a dialogue character does on screen: slide in or out, or turn to the speaking (active) or
/// listening (passive) pose.
/// </summary>
public enum DialogueObjectActionType
{
    Show,
    Hide,
    MakeActive,
    MakePassive
}
