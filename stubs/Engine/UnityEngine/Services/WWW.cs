// Stand-in for UnityEngine.WWW: real HTTP through one shared HttpClient (GET without post data,
// POST with it, the given headers), and file:// reads. The reply is handed to the main loop with
// EngineLoop.Post, so a coroutine that yields the WWW sees it on a later frame. A non-2xx reply
// sets error ("404 Not Found"); responseHeaders holds the reply's headers plus "STATUS"
// ("HTTP/1.1 404 Not Found"). Setting GAME_SERVER_URL: when set, a request to a host that is not
// loopback goes to that base URL with the same path and query.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction, IDisposable
    {
        static readonly HttpClient client = new HttpClient();

        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        byte[] body = new byte[0];

        public string url { get; private set; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public Dictionary<string, string> responseHeaders { get; private set; }
        public byte[] bytes { get { return body; } }
        public string text { get { return Encoding.UTF8.GetString(body); } }

        public override bool keepWaiting { get { return !isDone; } }

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            this.url = url;
            responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            Uri target;
            if (!Uri.TryCreate(url, UriKind.Absolute, out target))
            {
                EngineLoop.Post(() => Finish(new byte[0], null, "malformed URL: " + url));
                return;
            }
            if (target.IsFile)
            {
                Task.Run(() => ReadFile(target.LocalPath));
                return;
            }
            HttpRequestMessage request = BuildRequest(Route(target), postData, headers);
            Task.Run(() => Send(request));
        }

        public void LoadImageIntoTexture(Texture2D tex) { tex.LoadImage(body); }

        public void Dispose() { cancel.Cancel(); }

        static Uri Route(Uri target)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL");
            if (string.IsNullOrEmpty(server) || target.IsLoopback) return target;
            return new Uri(server.TrimEnd('/') + target.PathAndQuery);
        }

        static HttpRequestMessage BuildRequest(Uri target, byte[] postData, Dictionary<string, string> headers)
        {
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData != null)
            {
                request.Content = new ByteArrayContent(postData);
                request.Content.Headers.ContentType = new MediaTypeHeaderValue("application/x-www-form-urlencoded");
            }
            if (headers == null) return request;
            foreach (KeyValuePair<string, string> h in headers)
            {
                if (request.Headers.TryAddWithoutValidation(h.Key, h.Value)) continue;
                // Content headers (Content-Type…) go on the body; without a body they are dropped.
                if (request.Content == null) continue;
                request.Content.Headers.Remove(h.Key);
                request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            return request;
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                using (HttpResponseMessage response = await client.SendAsync(request, cancel.Token))
                {
                    byte[] data = await response.Content.ReadAsByteArrayAsync();
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers.Concat(response.Content.Headers))
                        headers[h.Key] = string.Join(", ", h.Value);
                    int code = (int)response.StatusCode;
                    string status = code + " " + response.ReasonPhrase;
                    headers["STATUS"] = "HTTP/" + response.Version.Major + "." + response.Version.Minor + " " + status;
                    string failure = code >= 200 && code < 300 ? null : status;
                    EngineLoop.Post(() => Finish(data, headers, failure));
                }
            }
            catch (Exception e)
            {
                EngineLoop.Post(() => Finish(new byte[0], null, e.Message));
            }
            finally
            {
                request.Dispose();
            }
        }

        void ReadFile(string path)
        {
            try
            {
                byte[] data = File.ReadAllBytes(path);
                EngineLoop.Post(() => Finish(data, null, null));
            }
            catch (Exception e)
            {
                EngineLoop.Post(() => Finish(new byte[0], null, "Cannot read file: " + e.Message));
            }
        }

        void Finish(byte[] data, Dictionary<string, string> headers, string failure)
        {
            body = data;
            if (headers != null) responseHeaders = headers;
            error = failure;
            isDone = true;
        }
    }
}
