/*
 * Event record with an id and start and end values, sent as long numbers under the short keys s
 * and e.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseEvent
    {
        [DataMember(Name = "id")]
        public string Id;

        [DataMember(Name = "s")]
        public long Start;
        
        [DataMember(Name = "e")]
        public long End;
    }
}
