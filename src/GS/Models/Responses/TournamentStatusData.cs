using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    /// <summary>
    /// One tournament the player is in: its board, the player's place and score, and its end time.
    /// </summary>
    [DataContract]
    public class TournamentStatusData
    {
        [DataMember(Name = "id")] public string id;

        [DataMember(Name = "board")] public string board;

        [DataMember(Name = "position")] public int position;

        [DataMember(Name = "score")] public int score;

        [DataMember(Name = "end")] public ulong end;
    }
}
