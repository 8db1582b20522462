public enum UIAnimationMode
{
	/// <summary>
	/// Default is 0, so an unset mode is Default.
	/// </summary>
	Default,
	Force,
	Immediate
}
