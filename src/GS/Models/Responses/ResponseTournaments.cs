/*
 * Tournament contracts. One is a scoreboard row with id, name, an integer score and an fb string.
 * The other is an update reply pairing a now value with the active TournamentStatusData entries.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class TournamentUserScoreboardData
    {
        [DataMember(Name = "id")]
        public string id;

        [DataMember(Name = "name")]
        public string name;

        [DataMember(Name = "score")]
        public int score;

        [DataMember(Name = "fb")]
        public string fb;
    }

    [DataContract]
    public class ResponseTournamentsUpdate
    {
        [DataMember(Name = "now")] public long now;
        
        [DataMember(Name = "active")] public TournamentStatusData[] active;
    }
}
