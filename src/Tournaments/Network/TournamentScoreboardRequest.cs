/*
 * A scoreboard request that posts a board name. The reply gives an id, position and score, plus a
 * list of entries with id, name, score and fb string. Each entry serializes to JSON through
 * ToString.
 */
using System;

namespace Tournaments.Network {
    [Serializable]
    public class TournamentScoreboardRequest : GameServerPostRequest<TournamentScoreboardRequestData, TournamentScoreboardResponce> {
    }

    [Serializable]
    public class TournamentScoreboardRequestData : JSONUtilityData {
        public string board;
    }

    [Serializable]
    public class TournamentScoreboardResponce : BaseServerResponce {
        public string id;
        public int position;
        public int score;
        public TournamentUserScoreboardDataOld[] list;
    }

    [Serializable]
    public class TournamentUserScoreboardDataOld : JSONUtilityData {
        public string id;
        public string name;
        public int score;
        public string fb;

    }
}
