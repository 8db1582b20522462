/*
 * Path spacing given as a length, a fixed value or a percentage.
 */
namespace Spine {
	public enum SpacingMode {
		Length,
		Fixed,
		Percent
	}
}
