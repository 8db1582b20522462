/*
 * Server error payload; GetErrorCode maps its numeric code onto ErrorCode, falling back to
 * UndefinedServerError for any value the enum does not define.
 */
using System;
using System.Runtime.Serialization;

namespace GS
{
    [DataContract]
    public class ServerError
    {
        [DataMember(Name = "code")] public int Code;
        [DataMember(Name = "message")] public string Message;

        public ErrorCode GetErrorCode()
        {
            return Enum.IsDefined(typeof(ErrorCode), Code) ? (ErrorCode) Code : ErrorCode.UndefinedServerError;
        }
    }
}
