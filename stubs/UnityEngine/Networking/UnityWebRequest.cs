// Stand-in for UnityEngine.Networking.UnityWebRequest: a real HTTP request (HttpClient, see HttpTransfer)
// started by SendWebRequest and finished over frames: isDone and the rest poll the transfer, the
// frame loop is never blocked. A refused connection gives isNetworkError (result ConnectionError) with
// Unity's error text, an answer of 400 or more gives isHttpError (result ProtocolError) with
// "HTTP/1.1 <code> <reason>".
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPOST = "POST";
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        readonly Dictionary<string, string> headers = new Dictionary<string, string>();
        HttpTransfer transfer;
        UnityWebRequestAsyncOperation operation;
        bool finished;
        string err;
        long code;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET) { downloadHandler = new DownloadHandlerBuffer() };

        public static byte[] SerializeSimpleForm(Dictionary<string, string> formFields)
            => Encoding.UTF8.GetBytes(string.Join("&", formFields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }

        public void SetRequestHeader(string name, string value)
        {
            if (transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its request headers cannot be altered");
            // An empty name or a null value is stored here without complaint. Unity throws an
            // ArgumentException for either.
            headers[name] = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (transfer != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            var body = uploadHandler?.data;
            transfer = HttpTransfer.Start(method, url, headers, body, body == null ? null : uploadHandler.contentType ?? "application/octet-stream");
            operation = new UnityWebRequestAsyncOperation(this);
            return operation;
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send() => SendWebRequest();

        public bool isDone => Poll();
        public bool isNetworkError { get { Poll(); return finished && transfer.NetworkError != null; } }
        public bool isHttpError { get { Poll(); return finished && code >= 400; } }
        public Result result => !Poll() ? Result.InProgress : transfer.NetworkError != null ? Result.ConnectionError : code >= 400 ? Result.ProtocolError : Result.Success;
        public string error { get { Poll(); return err; } }
        public long responseCode { get { Poll(); return code; } }
        /// <summary>
        /// This stays at 0 until the transfer ends, then jumps to 1. Unity reports in-between
        /// values while the body arrives.
        /// </summary>
        public float downloadProgress => Poll() ? 1f : 0f;

        bool Poll()
        {
            if (finished) return true;
            if (transfer == null || !transfer.IsDone) return false;
            finished = true;
            code = transfer.Status;
            err = transfer.NetworkError ?? (code >= 400 ? "HTTP/1.1 " + code + " " + transfer.Reason : null);
            downloadHandler?.Receive(transfer.Data ?? Array.Empty<byte>());
            operation.Finish();
            return true;
        }

        public void Dispose()
        {
            if (transfer != null && !finished) transfer.Abort();
            uploadHandler?.Dispose();
            downloadHandler?.Dispose();
        }
    }

    // Stand-in for UnityEngine.Networking.UnityWebRequestAsyncOperation: done when its request is.
    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
        public override float progress => webRequest.downloadProgress;
    }
}
