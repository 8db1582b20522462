/*
 * Two quality levels, Mobile and Standard, with values zero and one.
 */
namespace AmplifyColor
{
	public enum Quality
	{
		Mobile,
		Standard
	}
}
