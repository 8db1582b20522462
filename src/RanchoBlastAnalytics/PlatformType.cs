/*
 * Target platforms for analytics: Android and Ios.
 */
namespace RanchoBlastAnalytics
{
	public enum PlatformType
	{
		Android,
		Ios,
	}
}
