/*
 * Tween axis selector, with X at zero and Y at one.
 */
namespace CustomTween
{
	public enum Axis
	{
		X,
		Y
	}
}
