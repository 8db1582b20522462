/// <summary>
/// Popup with the tournament leaderboard; it is the tournament event's popup.
/// </summary>
public class UITournamentPopup : UISpecialEventPopup
{
}
