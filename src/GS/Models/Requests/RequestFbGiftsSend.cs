using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    /// <summary>
    /// Lives sent (or asked for, when Requests is true) to these Facebook friends.
    /// </summary>
    [DataContract]
    public class RequestFbGiftsSend
    {
        [DataMember(Name = "to")]
        public List<string> To;

        [DataMember(Name = "requests")]
        public bool Requests;
    }
}
