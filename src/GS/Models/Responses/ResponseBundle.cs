/*
 * Data contract for one server bundle entry, binding serialized keys name, hash, size and v to
 * fields.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseBundle
    {
        [DataMember(Name = "name")] public string Name;
        [DataMember(Name = "hash")] public string Hash;
        [DataMember(Name = "size")] public uint Size;
        [DataMember(Name = "v")] public uint Version;
    }
}
