/// <summary>
/// Five build platform identifiers, numbered zero to four.
/// </summary>
public enum PlatformType
{
	Win64,
	Android,
	IOS,
	WebGL,
	OSXIntel64
}
