/*
 * Linked account kinds numbered from one, from Facebook at 1 through DeviceID at 4.
 */
namespace GS.Models
{
	public enum LinkedParam
	{
		Facebook = 1,
		GPlay,
		GameCenter,
		DeviceID,
	}
}
