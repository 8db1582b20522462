/*
 * Save reply carrying the new check value under the key check.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseSave
    {
        [DataMember(Name = "check")]
        public long Check;
    }
}
