/*
 * Shop item status; none is an alias of Unknown, so the two compare equal.
 */
namespace Shop
{
	public enum Status
	{
		unlocked,
		locked,
		bought,
		Unknown,
		none = Unknown
	}
}
