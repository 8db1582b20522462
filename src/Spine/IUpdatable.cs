/*
 * Anything with a single Update step, such as a constraint.
 */
namespace Spine {
	public interface IUpdatable {
		void Update();
	}
}
