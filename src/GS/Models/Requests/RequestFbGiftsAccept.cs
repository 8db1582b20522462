using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    /// <summary>
    /// Closes the gifts (or, when Requests is true, the asks) received from these Facebook friends.
    /// </summary>
    [DataContract]
    public class RequestFbGiftsAccept
    {
        [DataMember(Name = "from")]
        public List<string> From;

        [DataMember(Name = "requests")]
        public bool Requests;
    }
}
