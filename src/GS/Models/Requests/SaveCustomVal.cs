/*
 * Request payload with player progress counts and cheat and log flags, serialized under lowercase
 * contract names such as "coins".
 */
using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    [System.Serializable]
    [DataContract]
    public class SaveCustomVal
    {
        [DataMember(Name = "level")] public int Level;
        [DataMember(Name = "coins")] public int Coins;
        [DataMember(Name = "keys")] public int Keys;
        [DataMember(Name = "hearts")] public int Hearts;
        [DataMember(Name = "cheats")] public bool CheatsEnabled;
        [DataMember(Name = "logs")] public bool LogsEnabled;
    }
}
