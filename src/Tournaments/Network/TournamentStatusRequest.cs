/*
 * A status request whose body is a plain string. The reply carries a now value and arrays of
 * active and completed tournaments, each with id, board, position, score and end.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentStatusRequest : GameServerPostRequest<string, TournamentStatusResponce>
    {
    }

    [Serializable]
    public class TournamentStatusResponce : BaseServerResponce
    {
        public long now;
        public TournamentStatusDataOld[] active;
        public TournamentStatusDataOld[] completed;
    }
    
    [Serializable]
    public class TournamentStatusDataOld : JSONUtilityData {
        public string id;
        public string board;
        public int position;
        public int score;
        public ulong end;
    }

}
