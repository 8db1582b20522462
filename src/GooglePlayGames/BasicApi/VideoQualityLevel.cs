/*
 * Quality levels: Unknown is -1, then SD at 0 up to FullHD at 3.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoQualityLevel
	{
		Unknown = -1,
		SD,
		HD,
		XHD,
		FullHD
	}
}
