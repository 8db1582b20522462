/*
 * Level goal kinds numbered 0 to 5, from score to collecting juice.
 */
namespace Match3Engine
{
	public enum FieldTarget
	{
		Score,
		Timer = 1,
		Jelly = 2,
		Collect = 3,
		HiddenElements = 4,
		CollectJuice = 5
	}
}
