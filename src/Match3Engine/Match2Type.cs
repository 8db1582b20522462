namespace Match3Engine
{
	/// <summary>
	/// Default is 0, so a field that is never set reads as Default.
	/// </summary>
	public enum Match2Type
	{
		Default,
		Area,
		Safe,
		Event,
		Additional,
		// The main levels, as other callers name them.
		Main = Default,
		General = Default,
		Classic = Default
	}
}
