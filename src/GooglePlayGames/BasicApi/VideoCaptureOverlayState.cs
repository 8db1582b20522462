/*
 * Overlay states: Unknown is -1, and the rest run from Shown at 1 to Dismissed at 4.
 */
namespace GooglePlayGames.BasicApi
{
	public enum VideoCaptureOverlayState
	{
		Unknown = -1,
		Shown = 1,
		Started,
		Stopped,
		Dismissed
	}
}
