/*
 * Reply holding two lists of FbGIftItem entries, requests and gifts; each entry pairs an id with a
 * date kept as an unparsed string.
 */
using System.Runtime.Serialization;
using System.Collections.Generic;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseFbGifts
    {
        [DataMember(Name = "requests")]
        public List<FbGIftItem> Requests;

        [DataMember(Name = "gifts")]
        public List<FbGIftItem> Gifts;

    }
    
    [DataContract]
    public class FbGIftItem
    {
        [DataMember(Name = "id")]
        public string FbId;

        [DataMember(Name = "date")]
        public string Date;
    }
}
