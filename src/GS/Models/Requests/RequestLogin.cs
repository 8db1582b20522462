using System.Runtime.Serialization;

namespace GS.Models.Requests
{
    /// <summary>
    /// Login body: the stored session if any, this device, and the linked services' ids. The server
    /// finds the account by session, then by a linked id, then by device, or makes a new one.
    /// </summary>
    [DataContract]
    public class RequestLogin
    {
        [DataMember(Name = "session")]
        public string Session;

        [DataMember(Name = "device")]
        public string DeviceId;

        [DataMember(Name = "platform")]
        public Platform Platform;

        [DataMember(Name = "fb")]
        public string FbId;

        [DataMember(Name = "fbToken")]
        public string FbToken;

        [DataMember(Name = "gplay")]
        public string GPlayId;

        [DataMember(Name = "gc")]
        public string GameCenterId;

        /// <summary>
        /// Log in with the Facebook token rather than the session.
        /// </summary>
        [DataMember(Name = "byToken")]
        public bool AuthByToken;

        public static RequestLogin CreateFrom(string session, UserAccountData accountData, bool authByToken)
        {
            return new RequestLogin
            {
                Session = session,
                DeviceId = AppUtils.GetDeviceId(),
                Platform = ConstantsNetwork.GetPlatform(),
                FbId = accountData.FBUserId,
                FbToken = accountData.FBToken,
                GPlayId = accountData.GooglePlayId,
                GameCenterId = accountData.GameCenterId,
                AuthByToken = authByToken
            };
        }
    }
}
