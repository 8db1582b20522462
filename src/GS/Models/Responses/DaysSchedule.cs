using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    /// <summary>
    /// The days an offer runs on, as the server sends it with an offer. Nothing in the game reads
    /// its parts yet, so it carries none; the offer's Start and End bound it.
    /// </summary>
    [DataContract]
    public class DaysSchedule
    {
    }
}
