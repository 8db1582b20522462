/*
 * Reply to the check call, carrying request and gift counts, a timestamp and the Check value that
 * UploadState uses as the base for a save.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseCheck
    {
        [DataMember(Name = "requests")]
        public int RequestsCount;
        
        [DataMember(Name = "gifts")]
        public int GiftsCount;

        [DataMember(Name = "check")]
        public long Check;

        [DataMember(Name = "ts")]
        public long Timestamp;
    }
}
