/*
 * Data contract for the server's versions reply: the latest and least version strings, the
 * cross-promo game ids, and a flag for ads on the journal.
 */
using System.Collections.Generic;
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseVersions
    {
        [DataMember(Name = "latest")]
        public string Latest;

        [DataMember(Name = "least")]
        public string Least;

        [DataMember(Name = "crossPromo")]
        public List<string> CrossPromo;

        [DataMember(Name = "EnableAdsOnJournal")]
        public bool EnableAdsOnJournal;
    }
}
