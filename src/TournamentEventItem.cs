using GS;
using GS.Models.Responses;
using UnityEngine;

/// <summary>
/// A tournament run as a special event; its type says how long one round lasts. While it runs,
/// the server's tournament state (the player's tournaments, score and place) is fetched when it
/// starts and on each update, and kept as GameController.LastTournamentsResponse.
/// </summary>
[CreateAssetMenu(menuName = "SpecialEvent/TournamentEventItem")]
public class TournamentEventItem : SpecialEventItem
{
    public enum TournamentType
    {
        day,
        week,
        month
    }

    public override void StartEvent()
    {
        base.StartEvent();
        ServerAPI.Tournaments(HandleTournaments);
    }

    public override void UpdateEvent()
    {
        base.UpdateEvent();
        ServerAPI.Tournaments(HandleTournaments);
    }

    private void HandleTournaments(ServerError error, ResponseTournamentsStatus response)
    {
        if (error == null && GameController.HasInstance)
        {
            GameController.Instance.LastTournamentsResponse = response;
        }
    }
}
