/*
 * A tournament list request plus shared reply types. The list reply and the score reply both carry
 * arrays of UserTournamentData, and UserTournamentResponce carries a single entry. All of them
 * inherit status handling from BaseServerResponce.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentsRequest : GameServerPostRequest<string, TournamentsResponce>
    {
    }
    
    [Serializable]
    public class TournamentsResponce : BaseServerResponce {
        public UserTournamentData[] data;
    }

    public class TournamentsScoreResponce : BaseServerResponce {
        public UserTournamentData[] data;
    }
    
    [Serializable]
    public class UserTournamentResponce : BaseServerResponce {
        public UserTournamentData data;
    }

    [Serializable]
    public class UserTournamentData : JSONUtilityData {
        public string id;
        public string type;
        public string st;
        public int n;
        public int s;
        public int et;
    }
}
