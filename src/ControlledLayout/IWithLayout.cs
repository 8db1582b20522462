/*
 * Contract for objects that can recompute their layout on request.
 */
namespace ControlledLayout
{
	public interface IWithLayout
	{
		void CalculateLayout();
	}
}
