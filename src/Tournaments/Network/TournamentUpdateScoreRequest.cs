/*
 * Posts a score and gets back the server's now value and the array of active tournaments, using
 * the same TournamentStatusDataOld type as the status reply.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentUpdateScoreRequest : GameServerPostRequest<TournamentUpdateScoreRequestData, TournamentUpdateScoreResponce>{

    }

    [Serializable]
    public class TournamentUpdateScoreRequestData : JSONUtilityData
    {
        public int score;
    }
    
    [Serializable]
    public class TournamentUpdateScoreResponce : BaseServerResponce {
        public long now;
        public TournamentStatusDataOld[] active;
    }
}
