// The stand-in servers on 127.0.0.1: one HttpListener, requests served one at a time, everything kept as files in its data folder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace Servers
{
    public partial class StandIn : IDisposable
    {
        record Reply(int Code, byte[] Body, string Type = "application/json");

        // Quotes and apostrophes written as they are, not as \u0022 and \u0027.
        static readonly JsonSerializerOptions Written = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        readonly HttpListener listener = new HttpListener();
        Thread serving;
        readonly string folder;
        readonly string clientVersion;

        /// <summary>
        /// The game server's base URL (GAME_SERVER_URL), with a trailing slash.
        /// </summary>
        public string Url { get; private set; }
        public string SheetUrl => Url + "sheet";
        public string BucketUrl => Url + "bucket/";

        StandIn(string folder, string clientVersion)
        {
            this.folder = folder;
            this.clientVersion = clientVersion;
        }

        /// <summary>
        /// Serves on the port (0: a free one) over the data folder until disposed.
        /// </summary>
        public static StandIn Start(string dataFolder, int port = 0, string clientVersion = "1.0")
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            var standIn = new StandIn(dataFolder, clientVersion) { Url = "http://127.0.0.1:" + port + "/" };
            Directory.CreateDirectory(dataFolder);
            standIn.SeedAvatars();
            standIn.listener.Prefixes.Add(standIn.Url);
            standIn.listener.Start();
            (standIn.serving = new Thread(standIn.Serve) { IsBackground = true }).Start();
            return standIn;
        }

        // Stops listening, once the request in hand (and what it writes to the data folder) is done.
        public void Dispose()
        {
            listener.Close();
            serving.Join();
        }

        void Serve()
        {
            while (true)
            {
                HttpListenerContext context;
                try
                {
                    context = listener.GetContext();
                }
                catch (Exception)
                {
                    return;
                }
                var request = context.Request;
                Reply reply;
                try
                {
                    var body = new MemoryStream();
                    request.InputStream.CopyTo(body);
                    string[] path = request.Url.AbsolutePath.Trim('/').Split('/').Select(Uri.UnescapeDataString).ToArray();
                    reply = Route(request, request.HttpMethod, path, body.ToArray()) ?? Error(404, "No such route");
                }
                catch (Exception e)
                {
                    reply = Error(e is JsonException ? 400 : 500, e.Message);
                }
                Console.WriteLine(request.HttpMethod + " " + request.RawUrl + " -> " + reply.Code);
                try
                {
                    context.Response.StatusCode = reply.Code;
                    context.Response.ContentType = reply.Type;
                    context.Response.ContentLength64 = reply.Body.Length;
                    context.Response.OutputStream.Write(reply.Body);
                    context.Response.Close();
                }
                catch (Exception)
                {
                }
            }
        }

        Reply Route(HttpListenerRequest request, string method, string[] p, byte[] data)
        {
            string body = Encoding.UTF8.GetString(data);
            var query = request.QueryString;
            switch (p[0])
            {
                case "sheet": return Sheet();
                case "bucket": return Bucket(request, method, p, data);
                case "report": return method == "GET" && p.Length == 2 ? Report(request, p[1], query["reason"], query["comments"]) : null;
                case "admin": return method == "POST" && p.Length == 4 && p[1] == "games" && p[3] == "note" ? Note(p[2], body) : null;
                case "v2": break;
                default: return null;
            }
            if (p.Length < 2 || p.Length > 3)
                return null;
            switch (method + " " + p[1] + (p.Length == 3 ? "/" : ""))
            {
                case "GET avatars": return Avatars(query["limit"]);
                case "GET users": return FindUsers(query["conditions"]);
                case "POST users": return Register(body);
                case "GET login": return SignIn(request);
                case "PUT users/": return UpdateUser(request, p[2], body);
                case "GET games": return PopularGames(query["sort"], query["limit"]);
                case "GET games/": return p[2] == "newest" ? NewestGames() : GetGame(p[2]);
                case "POST games": return Publish(request, body);
                case "PUT games/": return Republish(request, p[2], body);
                case "GET playGame/": return PlayGame(p[2]);
                case "GET version": return Version(query["client"]);
            }
            return null;
        }

        static Reply Ok(JsonNode node) => new Reply(200, Encoding.UTF8.GetBytes(node.ToJsonString(Written)));

        static Reply Text(int code, string text, string type = "text/plain") => new Reply(code, Encoding.UTF8.GetBytes(text), type);

        static Reply Error(int code, string text) => Text(code, text);

        static string NewId() => Guid.NewGuid().ToString("N").Substring(0, 24);

        static string Now() => DateTime.UtcNow.ToString("yyyy-MM-ddTHH:mm:ss.fffZ");

        /// <summary>
        /// A string field, or null when missing or not a string.
        /// </summary>
        static string S(JsonNode node, string key) => node?[key] is JsonValue v && v.TryGetValue(out string s) ? s : null;

        static JsonObject Parse(string body) => JsonNode.Parse(body).AsObject();

        JsonObject Load(string kind, string id)
        {
            string path = Path.Combine(folder, kind, id + ".json");
            return File.Exists(path) ? Parse(File.ReadAllText(path)) : null;
        }

        void Save(string kind, JsonObject item)
        {
            Directory.CreateDirectory(Path.Combine(folder, kind));
            File.WriteAllText(Path.Combine(folder, kind, S(item, "_id") + ".json"), item.ToJsonString(Written));
        }

        IEnumerable<JsonObject> All(string kind)
        {
            string dir = Path.Combine(folder, kind);
            if (!Directory.Exists(dir))
                return Enumerable.Empty<JsonObject>();
            return Directory.GetFiles(dir, "*.json").Order().Select(f => Parse(File.ReadAllText(f))).ToList();
        }
    }
}
