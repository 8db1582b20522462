// Stand-in for UnityEngine.Networking's upload and download handlers: UploadHandlerRaw sends its bytes
// as the request body; DownloadHandlerBuffer keeps the answer's body (data, text).
using System;
using System.Text;

namespace UnityEngine.Networking
{
    public abstract class UploadHandler : IDisposable
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public abstract class DownloadHandler : IDisposable
    {
        internal virtual void Receive(byte[] body) { }
        public virtual byte[] data => null;
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        byte[] body;
        internal override void Receive(byte[] body) { this.body = body; }
        public override byte[] data => body;
    }
}
