/*
 * Two score-adding requests. One sends only the amount to add, and the other also sends a
 * userTournamentId. Both expect a TournamentsScoreResponce, which carries an array of
 * UserTournamentData.
 */
using System;

namespace Tournaments.Network {

    [Serializable]
    public class TournamentScoreRequest : GameServerPostRequest<TournamentScoreRequestData, TournamentsScoreResponce>
    {
    }
    
    [Serializable]
    public class TournamentScoreByIdRequest : GameServerPostRequest<TournamentScoreByIdRequestData, TournamentsScoreResponce>
    {
    }

    [Serializable]
    public class TournamentScoreRequestData : JSONUtilityData {
        public int add;
    }
        
    [Serializable]
    public class TournamentScoreByIdRequestData : JSONUtilityData {
        public string userTournamentId;
        public int add;
    }
}
