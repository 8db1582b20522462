using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    /// <summary>
    /// A store purchase reported to the server: the store's receipt and the platform that issued it.
    /// </summary>
    [DataContract]
    public class RequestDeposit
    {
        [DataMember(Name = "platform")]
        public Platform Platform;

        [DataMember(Name = "receipt")]
        public string Receipt;
    }
}
