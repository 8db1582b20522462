/*
 * Body of the save upload: UploadState fills State with MessagePack bytes, sets V to 1 and passes
 * the check value.
 */
using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    [DataContract]
    public class RequestSave
    {
        [DataMember(Name = "state")]
        public byte[] State;

        [DataMember(Name = "val")] 
        public SaveCustomVal Val;

        [DataMember(Name = "v")]
        public int V;

        [DataMember(Name = "check")]
        public long Check;
    }
}
