/// <summary>
/// Share outcomes: Ok at zero, then Cancelled and Error.
/// </summary>
public enum SocialShareResult
{
	Ok,
	Cancelled,
	Error
}
