/*
 * Leaderboard request types. The posted body names a board type and says whether all users are
 * wanted. The reply holds an array of boards, each with a type, an id, a totalCount and a list of
 * user rows. Each row has an id, rank, name, score, avatar, fb string and a mine flag. Every data
 * class serializes to JSON through ToString.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentLeaderBoardRequest : GameServerPostRequest<TournamentLeaderBoardRequestData, TournamentLeaderBoardResponce> {
    }

    [Serializable]
    public class TournamentLeaderBoardRequestData : JSONUtilityData {
        public string type;
        public bool isAllUsers;
    }

    [Serializable]
    public class TournamentLeaderBoardResponce : BaseServerResponce {
        public TournamentLeaderBoardData[] data;
    }
    
    [Serializable]
    public class TournamentLeaderBoardData : JSONUtilityData {
        public string type;
        public string id;
        public int totalCount;

        public TournamentUserLeaderBoardData[] list;
    }
    
    [Serializable]
    public class TournamentUserLeaderBoardData : JSONUtilityData {
        public int id;
        public int rank;
        public string name;
        public int score;
        public string avatar;
        public string fb;
        public bool mine;
    }
}
