// Stands in for the game's HTTP backend on http://127.0.0.1:<port>/ (System.Net.HttpListener):
// GET /scores/{playerId}/tokens/{chips}, GET /friends/{playerId}?start=0, GET /pictures/{id} (a small PNG made
// here), POST /notifications (kept, answered OK). Answers come from the shared ServerState.
using System;
using System.IO;
using System.IO.Compression;
using System.Net;
using System.Text;
using System.Threading;

namespace GameServer
{
    sealed class Backend : IDisposable
    {
        readonly HttpListener mListener = new HttpListener();
        readonly ServerState mState;

        public Backend(int port, ServerState state) {
            mState = state;
            mListener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            mListener.Start();
            new Thread(Serve) { IsBackground = true, Name = "backend" }.Start();
        }

        public void Dispose() => mListener.Close();

        void Serve() {
            while (true) {
                HttpListenerContext context;
                try {
                    context = mListener.GetContext();
                } catch (Exception) {
                    return;   // closed
                }
                try {
                    Handle(context);
                } catch (Exception e) {
                    mState.Log("backend: " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        void Handle(HttpListenerContext context) {
            HttpListenerRequest request = context.Request;
            string[] parts = request.Url.AbsolutePath.Trim('/').Split('/');
            for (int i = 0; i < parts.Length; i++) parts[i] = Uri.UnescapeDataString(parts[i]);
            string method = request.HttpMethod, type = "application/json; charset=utf-8";
            int status = 200;
            byte[] answer;
            long chips;
            if (method == "GET" && parts.Length == 4 && parts[0] == "scores" && parts[2] == "tokens" && long.TryParse(parts[3], out chips)) {
                answer = Encoding.UTF8.GetBytes(mState.Scores(parts[1], chips));
            } else if (method == "GET" && parts.Length == 2 && parts[0] == "friends") {
                answer = Encoding.UTF8.GetBytes(mState.Friends(parts[1], "http://" + request.Url.Authority + "/pictures/"));
            } else if (method == "GET" && parts.Length == 2 && parts[0] == "pictures") {
                answer = Picture(parts[1]);
                type = "image/png";
                mState.Log("picture " + parts[1]);
            } else if (method == "POST" && parts.Length == 1 && parts[0] == "notifications") {
                string body;
                using (var reader = new StreamReader(request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
                bool kept = mState.Invite(body);
                status = kept ? 200 : 400;
                answer = Encoding.UTF8.GetBytes(kept ? "OK" : "bad notification");
                type = "text/plain; charset=utf-8";
            } else {
                mState.Log("backend: " + method + " " + request.Url.AbsolutePath + " not found");
                status = 404;
                answer = Encoding.UTF8.GetBytes("not found");
                type = "text/plain; charset=utf-8";
            }
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = answer.Length;
            context.Response.OutputStream.Write(answer, 0, answer.Length);
            context.Response.Close();
        }

        /// <summary>An 8x8 PNG of one colour taken from the id.</summary>
        static byte[] Picture(string id) {
            uint hash = 2166136261;
            foreach (char c in id) hash = (hash ^ c) * 16777619;
            const int size = 8;
            var pixels = new MemoryStream();
            using (var zlib = new ZLibStream(pixels, CompressionLevel.Optimal, true)) {
                for (int y = 0; y < size; y++) {
                    zlib.WriteByte(0);   // no filter
                    for (int x = 0; x < size; x++) zlib.Write(new[] { (byte)(hash >> 16), (byte)(hash >> 8), (byte)hash });
                }
            }
            var png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            Chunk(png, "IHDR", new byte[] { 0, 0, 0, size, 0, 0, 0, size, 8, 2, 0, 0, 0 });   // 8-bit RGB
            Chunk(png, "IDAT", pixels.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void Chunk(Stream png, string type, byte[] data) {
            byte[] head = Encoding.ASCII.GetBytes(type);
            Write32(png, (uint)data.Length);
            png.Write(head);
            png.Write(data);
            uint crc = 0xFFFFFFFF;
            foreach (byte[] part in new[] { head, data }) {
                foreach (byte b in part) {
                    crc ^= b;
                    for (int k = 0; k < 8; k++) crc = (crc >> 1) ^ (0xEDB88320u & (0u - (crc & 1)));
                }
            }
            Write32(png, ~crc);
        }

        static void Write32(Stream s, uint v) => s.Write(new[] { (byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v });
    }
}
