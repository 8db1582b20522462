/*
 * Lootbox description with an id, a ProductKey and a list of segments that reuses the
 * ResponseOffer.Segment contract.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseLootbox
    {
        [DataMember(Name = "id")]
        public string Id;
        
        [DataMember(Name = "productKey")]
        public ProductKey ProductKey;
        
        [DataMember(Name = "segments")]
        public List<ResponseOffer.Segment> Segments;
    }
}
