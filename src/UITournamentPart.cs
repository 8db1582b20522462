using Match3Engine;
using UnityEngine;
using TMPro;

/// <summary>
/// The tournament part of the out-of-moves window: shown while a tournament runs and the level
/// has earned score, which would be lost by giving up.
/// </summary>
public class UITournamentPart : MonoBehaviour
{
    public TMP_Text scoreLabel;

    private static TournamentMiniLogic Logic
    {
        get { return SessionAssistant.logic ? SessionAssistant.logic.GetMiniLogic<TournamentMiniLogic>() : null; }
    }

    public bool CanAppear
    {
        get { return GameController.HasInstance && GameController.Instance.TournamentsActive && Logic && Logic.ReceivedScore > 0; }
    }

    public void Refresh()
    {
        if (scoreLabel && Logic)
            scoreLabel.text = Logic.ReceivedScore.ToString();
    }
}
