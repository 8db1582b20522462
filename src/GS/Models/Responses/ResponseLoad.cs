/*
 * Reply to the load call. SaveResolver compares its Check to the local one and decodes State
 * according to V (0 JSON, 1 MessagePack with Val applied). A set ForceRewrite makes it show the
 * conflict popup.
 */
using System.Runtime.Serialization;
using GS.Models.Requests;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseLoad
    {
        [DataMember(Name = "state")]
        public byte[] State;
        
        [DataMember(Name = "val")]
        public SaveCustomVal Val;

        [DataMember(Name = "v")]
        public int V;

        [DataMember(Name = "check")]
        public long Check;
        
        [DataMember(Name = "id")]
        public string Id;
        
        [DataMember(Name = "ts")]
        public long ts;

        [DataMember(Name = "name")]
        public string Name;
        
        [DataMember(Name = "up")]
        public bool ForceRewrite;

        /// <summary>
        /// This field has no DataMember, so it is not serialized; TryDeserializeState fills it
        /// after decoding State.
        /// </summary>
        public SaveUserData StateDeserialized;
    }
}
