/*
 * Reply describing a deposit by its id, along with a test flag.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseDeposit
    {
        [DataMember(Name = "id")]
        public string Id;
        
        [DataMember(Name = "test")]
        public bool Test;
    }
}
