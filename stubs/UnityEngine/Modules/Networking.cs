// Stand-in for Unity's web requests (UnityWebRequest, WWW): real HTTP on a background thread through
// System.Net.Http, finished on the main thread (EngineLoop.Post). A URL's host named in Settings.HostMap
// ("host=127.0.0.1:port,...") is sent to that loopback address instead. file:// URLs and plain paths read the
// file at once, as Unity reads local files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    static class WebFetch
    {
        internal class Result { public long code; public byte[] data; public string error; public bool networkError; }

        /// <summary>
        /// Every request here gives up after 30 seconds, while a UnityWebRequest has no timeout
        /// unless one is set.
        /// </summary>
        static readonly HttpClient sClient = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>The URL with its host replaced as Settings.HostMap says.</summary>
        internal static string MapUrl(string url) {
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri uri)) return url;
            foreach (string pair in (Settings.HostMap ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries)) {
                string[] parts = pair.Split('=', 2, StringSplitOptions.TrimEntries);
                if (parts.Length == 2 && string.Equals(parts[0], uri.Host, StringComparison.OrdinalIgnoreCase)) {
                    var target = new Uri("http://" + parts[1]);
                    return new UriBuilder(uri) { Host = target.Host, Port = target.Port }.Uri.AbsoluteUri;
                }
            }
            return url;
        }

        /// <summary>Runs a request; done gets its result on the main thread, at once for a local file.</summary>
        internal static void Send(string method, string url, byte[] body, Dictionary<string, string> headers, Action<Result> done) {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) || !url.Contains("://")) {
                string path = url.Contains("://") ? new Uri(url).LocalPath : url;
                done(File.Exists(path)
                    ? new Result { code = 200, data = File.ReadAllBytes(path) }
                    : new Result { error = "Cannot open file " + path, networkError = true, data = new byte[0] });
                return;
            }
            Task.Run(async () => {
                var r = new Result { data = new byte[0] };
                try {
                    var request = new HttpRequestMessage(new HttpMethod(method), MapUrl(url));
                    if (body != null) request.Content = new ByteArrayContent(body);
                    foreach (var h in headers ?? new Dictionary<string, string>()) {
                        if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                            request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using HttpResponseMessage response = await sClient.SendAsync(request);
                    r.code = (long)response.StatusCode;
                    r.data = await response.Content.ReadAsByteArrayAsync();
                    if (r.code >= 400) r.error = "HTTP/1.1 " + r.code + " " + response.ReasonPhrase;
                } catch (Exception e) {
                    r.networkError = true;
                    r.error = "Cannot connect to destination host (" + (e.InnerException ?? e).Message + ")";
                }
                EngineLoop.Post(() => done(r));
            });
        }
    }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data).TrimStart('\uFEFF');
    }

    public class UploadHandler
    {
        public byte[] data { get; protected set; }
        public string contentType { get; set; }
    }
    public class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class UnityWebRequest : IDisposable
    {
        readonly Dictionary<string, string> mHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public string url { get; set; }
        public string method { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isDone { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;

        public static UnityWebRequest Get(string uri) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandler() };

        /// <summary>As Unity: the string is sent URL-encoded as a form, unless the upload handler is replaced.</summary>
        public static UnityWebRequest Post(string uri, string postData) => new UnityWebRequest(uri, "POST") {
            downloadHandler = new DownloadHandler(),
            uploadHandler = new UploadHandlerRaw(Encoding.UTF8.GetBytes(Uri.EscapeDataString(postData ?? ""))) {
                contentType = "application/x-www-form-urlencoded"
            }
        };

        public void SetRequestHeader(string name, string value) => mHeaders[name] = value;

        /// <summary>Lets go of the handlers and their data.</summary>
        public void Dispose() {
            // Unlike Unity, which aborts a request still in flight, this does not stop the
            // request. Its callback later still sets responseCode, error and isDone.
            uploadHandler = null;
            downloadHandler = null;
        }

        public UnityWebRequestAsyncOperation SendWebRequest() {
            // Unity throws if a request is sent twice. Here each call starts another fetch, and
            // the last one to finish sets the results.
            var op = new UnityWebRequestAsyncOperation();
            var headers = new Dictionary<string, string>(mHeaders, StringComparer.OrdinalIgnoreCase);
            if (uploadHandler?.contentType != null && !headers.ContainsKey("Content-Type")) headers["Content-Type"] = uploadHandler.contentType;
            WebFetch.Send(method, url, uploadHandler?.data, headers, r => {
                responseCode = r.code;
                error = r.error;
                isNetworkError = r.networkError;
                if (downloadHandler != null) downloadHandler.data = r.data;
                isDone = true;
                op.Complete();
            });
            return op;
        }
    }
}

namespace UnityEngine
{
    /// <summary>Unity's older web request: a GET started at once, yieldable until done.</summary>
    public class WWW : CustomYieldInstruction, IDisposable
    {
        public WWW(string url) {
            this.url = url;
            Networking.WebFetch.Send("GET", url, null, null, r => {
                bytes = r.data;
                error = r.error;
                isDone = true;
            });
        }

        public string url { get; }
        public bool isDone { get; private set; }
        public string error { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string text => Encoding.UTF8.GetString(bytes).TrimStart('\uFEFF');
        public Texture2D texture {
            get { var tex = new Texture2D(2, 2); LoadImageIntoTexture(tex); return tex; }
        }
        public void LoadImageIntoTexture(Texture2D tex) => tex.LoadImage(bytes);
        public override bool keepWaiting => !isDone;
        /// <summary>Lets go of the data read.</summary>
        public void Dispose() => bytes = new byte[0];
    }
}
