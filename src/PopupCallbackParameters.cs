/// <summary>
/// What a closed popup hands back to its caller. A struct, so default(PopupCallbackParameters)
/// reads as an unanswered popup (CallbackType None).
/// </summary>
public struct PopupCallbackParameters
{
    public PopupCallbackType CallbackType;
}
