
/*
 * Declares a pattern that yields a match of type T, and a solution that is an undoable command
 * able to clone itself.
 */
namespace Match3Engine.Analyzing
{
	public interface IPattern<T>
	{
		T Match();
	}

	public interface ISolution : Core.Command.ICommand
	{
		ISolution Clone();
	}
}
