/// <summary>
/// Popup with the tournament leaderboard.
/// </summary>
public class UITournamentPopup : UIPopupWindow
{
}
