/*
 * A finish request that posts a tournament id and expects a UserTournamentResponce holding data
 * for a single tournament.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentFinishRequest : GameServerPostRequest<TournamentFinishRequestData, UserTournamentResponce>
    {
    }

    [Serializable]
    public class TournamentFinishRequestData : JSONUtilityData
    {
        public string id;
    }
}
