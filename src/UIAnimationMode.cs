public enum UIAnimationMode
{
	/// <summary>
	/// Default is 0, so an unset mode is Default.
	/// </summary>
	Default,
	Force,
	Immediate,
	// Plain animated change, as Default.
	Animation = Default
}
