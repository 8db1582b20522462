/*
 * Login reply with the numeric user id, a LinkedParam reason, the session string and an array of
 * Ab values.
 */
using System.Runtime.Serialization;

namespace GS.Models.Responses
{
    [DataContract]
    public class ResponseLogin
    {
        [DataMember(Name="id")]
        public ulong Id;
        
        [DataMember(Name="reason")]
        public LinkedParam Reason;
        
        [DataMember(Name="session")]
        public string Session;
        
        [DataMember(Name="ab")]
        public string[] Ab;
    }
}
