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
		Additional
	}
}
