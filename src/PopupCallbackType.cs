/// <summary>
/// Popup outcomes, with None as the zero default, then Accepted, Denied and Skip.
/// </summary>
public enum PopupCallbackType
{
	None,
	Accepted,
	Denied,
	Skip
}
