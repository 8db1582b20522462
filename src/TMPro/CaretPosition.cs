namespace TMPro
{
	/// <summary>
	/// Defines where the caret is positioned relative to the given index.
	/// </summary>
	public enum CaretPosition { None, Left, Right }
}
