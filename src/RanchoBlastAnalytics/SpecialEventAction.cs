/*
 * Special event actions numbered from 1: update, reward and passed.
 */
namespace RanchoBlastAnalytics
{
	public enum SpecialEventAction
	{
		Update = 1,
		Reward = 2,
		Passed = 3,
	}
}
