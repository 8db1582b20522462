using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    /// <summary>
    /// The "schedule" of an offer as the server sends it; the game reads none of its fields, so it
    /// only has to deserialize.
    /// </summary>
    [DataContract]
    public class DaysSchedule
    {
    }
}
