// Stand-in for UnityEngine.WWW (the legacy request): a real HTTP GET, or a POST when given a body,
// through HttpTransfer; a yield instruction that waits until isDone. error stays null until the
// request ends, then holds Unity's text for a failed connection or "<code> <reason>" for an answer
// of 400 or more. EscapeURL/UnEscapeURL encode as a form does (a space is "+").
using System;
using System.Collections.Generic;
using System.Net;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        readonly HttpTransfer transfer;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            transfer = HttpTransfer.Start(postData == null ? "GET" : "POST", url, headers, postData, "application/x-www-form-urlencoded");
        }

        public string url { get; }
        public bool isDone => transfer.IsDone;
        public float progress => isDone ? 1f : 0f;
        public override bool keepWaiting => !isDone;

        public string error
        {
            get
            {
                if (!isDone) return null;
                if (transfer.NetworkError != null) return transfer.NetworkError;
                return transfer.Status >= 400 ? transfer.Status + " " + transfer.Reason : null;
            }
        }

        public byte[] bytes => isDone && transfer.Data != null ? transfer.Data : Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(bytes);

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        public void Dispose() => transfer.Abort();
    }

    // Stand-in for UnityEngine.WWWForm: form fields, sent url-encoded.
    public class WWWForm
    {
        readonly List<string> fields = new List<string>();
        public void AddField(string fieldName, string value) => fields.Add(WebUtility.UrlEncode(fieldName) + "=" + WebUtility.UrlEncode(value));
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields));
    }
}
