/*
 * Declares a command with paired Do and Undo operations.
 */
namespace Match3Engine.Core.Command
{
	public interface ICommand
	{
		void Do();
		void Undo();
	}
}
