namespace TMPro
{
	/// <summary>
	/// Defines the type of offset used for the character masking.
	/// </summary>
	public enum MaskingOffsetMode { Percentage, Pixel }
}
