/*
 * Constraint that updates like any IUpdatable and carries an Order value.
 */
namespace Spine {
	public interface IConstraint : IUpdatable {
		int Order { get; }
	}
}
