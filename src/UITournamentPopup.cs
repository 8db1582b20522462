using TMPro;

/// <summary>
/// Popup with the tournament leaderboard; it is the tournament event's popup. It shows the
/// player's tournament as the server last gave it (GameController.LastTournamentsResponse): which
/// tournament, the player's score and place, and the time it has left.
/// </summary>
public class UITournamentPopup : UISpecialEventPopup
{
    public TMP_Text scoreText;
    public TMP_Text placeText;
    public TMP_Text timerText;

    public override void UpdateElements()
    {
        base.UpdateElements();

        var response = GameController.Instance.LastTournamentsResponse;
        // Nothing to show before the server's first answer.
        if (response == null || response.active == null || response.active.Length == 0)
            return;

        var tournament = response.active[0];
        descriptionText.text = Language.Get("TournamentPopup." + tournament.board, "Common");
        scoreText.text = string.Format(Language.Get("TournamentPopup.Score", "Common"), tournament.score);
        placeText.text = string.Format(Language.Get("TournamentPopup.Place", "Common"), tournament.position);
        timerText.text = TextUtils.SecondsToText((int)((long)tournament.end - DateTimeUtils.GetCurrentTime()));
    }
}
