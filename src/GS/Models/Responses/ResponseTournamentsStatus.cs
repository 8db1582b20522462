using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    /// <summary>
    /// The player's running and finished tournaments, with the server time to judge them by.
    /// </summary>
    [DataContract]
    public class ResponseTournamentsStatus
    {
        [DataMember(Name = "now")] public long now;

        [DataMember(Name = "active")] public TournamentStatusData[] active;

        [DataMember(Name = "completed")] public TournamentStatusData[] completed;
    }
}
