// Not an engine type: the real HTTP exchange behind the UnityWebRequest and WWW stand-ins. It runs on
// HttpClient in the background; the request objects poll IsDone from the frame loop, which is never
// blocked. A failed connection gives the error text Unity gives (e.g. "Cannot connect to destination host").
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class HttpTransfer
    {
        static readonly HttpClient client = new HttpClient(new SocketsHttpHandler { UseCookies = false }) { Timeout = Timeout.InfiniteTimeSpan };
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        readonly Task task;

        public int Status;          // 0 when no answer came
        public string Reason;       // the status line's text
        public byte[] Data;
        public string NetworkError; // set when no HTTP answer came
        public bool IsDone => task.IsCompleted;

        HttpTransfer(string method, string url, IDictionary<string, string> headers, byte[] body, string bodyType)
        {
            task = Task.Run(() => Run(method, url, headers, body, bodyType));
        }

        public static HttpTransfer Start(string method, string url, IDictionary<string, string> headers, byte[] body, string bodyType)
            => new HttpTransfer(method, url, headers, body, bodyType);

        public void Abort() { if (!task.IsCompleted) cancel.Cancel(); }

        async Task Run(string method, string url, IDictionary<string, string> headers, byte[] body, string bodyType)
        {
            try
            {
                var msg = new HttpRequestMessage(new HttpMethod(method ?? "GET"), new Uri(url, UriKind.Absolute));
                var contentHeaders = new List<KeyValuePair<string, string>>();
                if (headers != null)
                    foreach (var h in headers)
                        if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase)) contentHeaders.Add(h);
                        else msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
                if (body != null || contentHeaders.Count > 0)
                {
                    msg.Content = new ByteArrayContent(body ?? Array.Empty<byte>());
                    if (body != null && bodyType != null) msg.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(bodyType);
                    foreach (var h in contentHeaders) { msg.Content.Headers.Remove(h.Key); msg.Content.Headers.TryAddWithoutValidation(h.Key, h.Value); }
                }
                using (var resp = await client.SendAsync(msg, cancel.Token).ConfigureAwait(false))
                {
                    Data = await resp.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    Reason = resp.ReasonPhrase;
                    Status = (int)resp.StatusCode;
                }
            }
            catch (HttpRequestException e)
            {
                NetworkError = e.HttpRequestError == HttpRequestError.NameResolutionError ? "Cannot resolve destination host"
                    : e.HttpRequestError == HttpRequestError.ConnectionError ? "Cannot connect to destination host"
                    : e.HttpRequestError == HttpRequestError.SecureConnectionError ? "Unable to complete SSL connection"
                    : "Unknown Error";
            }
            catch (OperationCanceledException) { NetworkError = "Request aborted"; }
            catch (Exception e) when (e is UriFormatException || e is ArgumentException || e is FormatException) { NetworkError = "Malformed URL"; }
            catch (Exception e) { NetworkError = "Unknown Error: " + e.Message; }
        }
    }
}
