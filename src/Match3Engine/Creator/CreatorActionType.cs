
/*
 * Kinds of creator action: toggle, add or remove.
 */
namespace Match3Engine.Creator
{
	public enum CreatorActionType
	{
		Toggle,
		Add,
		Remove
	}
}
