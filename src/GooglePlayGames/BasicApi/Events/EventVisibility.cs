/*
 * Event visibility states numbered from one: Hidden is 1 and Revealed is 2.
 */
namespace GooglePlayGames.BasicApi.Events
{
	public enum EventVisibility
	{
		Hidden = 1,
		Revealed
	}
}
