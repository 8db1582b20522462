// Stands in for the game's own server (not rebuilt): answers on 127.0.0.1 the paths the game's
// request code calls, under <base>/api/. GS.Server's calls (ServerAPI) come and go as MessagePack
// maps keyed by the DataMember names; the older JSON client's calls (versions, bundle list, log)
// as JSON. A request with a body must carry X-Signature, the lower-case hex HMAC-SHA256 of the
// body keyed with the same key as the game's ConstantsNetwork.ServerKey; a bad one is refused.
// Accounts, sessions, saves, scores and Facebook gifts are kept in memory; the tournaments of
// server.json come back with the player's score (the levels' points summed) and place
// (tournaments, tournaments/update). What the server only hands out (versions, events, offers,
// lootboxes, tournaments) comes from
// <data>/server.json, and so do the Facebook gifts waiting at the start ("gifts": [{from, to,
// request}]); bundle files from <data>/bundles/ (a bundle file is a short text file holding
// the bundle's name). It cannot verify a store receipt, so every deposit (purchase validation) is
// refused (access denied).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Cryptography;
using System.Text;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace StandInServer
{
    public sealed class ServerHost : IDisposable
    {
        sealed class User
        {
            public ulong Id;
            public string Session, Device, Fb, GPlay, GameCenter, Name;
            public byte[] State;
            public object Val;
            public long V, Check, SavedAt, Score;
        }

        sealed class Gift { public string From, To, Date; public bool Request; }

        sealed class Fail : Exception
        {
            public readonly int Status, Code;
            public Fail(int status, int code, string message) : base(message) { Status = status; Code = code; }
        }

        readonly HttpListener listener = new HttpListener();
        readonly byte[] key;
        readonly string dataFolder;
        readonly JObject data;
        readonly List<User> users = new List<User>();
        readonly List<Gift> gifts = new List<Gift>();
        readonly Random random = new Random();

        /// <summary>Lines the game posted to log and problem, in order.</summary>
        public readonly List<string> Logs = new List<string>();
        public int Port { get; private set; }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }

        ServerHost(int port, string key, string dataFolder)
        {
            Port = port;
            this.key = Encoding.UTF8.GetBytes(key ?? string.Empty);
            this.dataFolder = dataFolder;
            var file = dataFolder == null ? null : Path.Combine(dataFolder, "server.json");
            data = file != null && File.Exists(file) ? JObject.Parse(File.ReadAllText(file)) : new JObject();
            foreach (var g in (data["gifts"] as JArray ?? new JArray()).OfType<JObject>())
                gifts.Add(new Gift { From = (string)g["from"], To = (string)g["to"], Request = (bool?)g["request"] ?? false, Date = DateTime.UtcNow.ToString("o") });
        }

        /// <summary>Starts listening on 127.0.0.1:port and answers on a background thread.</summary>
        public static ServerHost Start(int port, string key = "", string dataFolder = null)
        {
            var host = new ServerHost(port, key, dataFolder);
            host.listener.Prefixes.Add(host.BaseUrl);
            host.listener.Start();
            host.Accept();
            return host;
        }

        public void Dispose() { listener.Close(); }

        void Accept()
        {
            try
            {
                listener.BeginGetContext(ar =>
                {
                    HttpListenerContext ctx;
                    try { ctx = listener.EndGetContext(ar); } catch (Exception) { return; }
                    Accept();
                    lock (users) Answer(ctx);
                }, null);
            }
            catch (ObjectDisposedException) { }
            catch (HttpListenerException) { }
        }

        void Answer(HttpListenerContext ctx)
        {
            var req = ctx.Request;
            var path = req.Url.AbsolutePath.TrimStart('/');
            byte[] body;
            using (var ms = new MemoryStream()) { req.InputStream.CopyTo(ms); body = ms.ToArray(); }
            int status = 200;
            byte[] reply;
            string type = "application/x-msgpack";
            try
            {
                if (body.Length > 0 && !SignatureMatches(body, req.Headers["X-Signature"]))
                    throw new Fail(401, 4, "Invalid signature");
                if (path.StartsWith("bundles/"))
                {
                    reply = File.ReadAllBytes(BundleFile(path.Substring("bundles/".Length)));
                    type = "application/octet-stream";
                }
                else if (!path.StartsWith("api/")) throw new Fail(404, 1, "Not found: " + path);
                else
                {
                    var api = path.Substring(4);
                    var json = JsonAnswer(api, body);
                    if (json != null) { reply = Encoding.UTF8.GetBytes(json.ToString(Formatting.None)); type = "application/json"; }
                    else
                    {
                        var payload = body.Length > 0 ? MessagePackSerializer.Deserialize<object>(body) as IDictionary<object, object> : null;
                        var result = Call(api, payload ?? new Dictionary<object, object>(), req.Headers["Authorization"]);
                        reply = result == null ? new byte[0] : MessagePackSerializer.Serialize<object>(result);
                    }
                }
            }
            catch (Exception e)
            {
                var fail = e as Fail ?? new Fail(e is FileNotFoundException ? 404 : 400, e is FileNotFoundException ? 1 : 2, e.Message);
                status = fail.Status;
                reply = MessagePackSerializer.Serialize<object>(new Dictionary<string, object> { { "code", fail.Code }, { "message", fail.Message } });
            }
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = reply.Length;
            ctx.Response.OutputStream.Write(reply, 0, reply.Length);
            ctx.Response.Close();
        }

        bool SignatureMatches(byte[] body, string signature)
        {
            using (var hmac = new HMACSHA256(key))
                return signature != null && Convert.ToHexString(hmac.ComputeHash(body)).ToLowerInvariant() == signature.Trim().ToLowerInvariant();
        }

        string BundleFile(string fileName)
        {
            var folder = dataFolder == null ? null : Path.Combine(dataFolder, "bundles");
            if (folder == null || fileName.Contains("..") || fileName.Contains('/')) throw new FileNotFoundException(fileName);
            return Path.Combine(folder, fileName);
        }

        // The older JSON client: versions (by platform name), the bundle list and the log.
        JToken JsonAnswer(string api, byte[] body)
        {
            if (api == "versions")
            {
                var v = new JObject();
                foreach (var p in new[] { "android", "ios", "webgl" })
                {
                    var d = Versions(p);
                    v[p] = d["latest"]?.ToString() ?? "0";
                    v[p + "Least"] = d["least"]?.ToString() ?? "0";
                }
                return new JObject { { "status", "ok" }, { "data", v } };
            }
            if (api.StartsWith("bundles/"))
            {
                var folder = dataFolder == null ? null : Path.Combine(dataFolder, "bundles");
                var list = new JArray();
                if (folder != null && Directory.Exists(folder))
                    foreach (var f in Directory.GetFiles(folder).OrderBy(f => f))
                        list.Add(new JObject
                        {
                            { "name", File.ReadAllText(f).Trim() }, { "fileName", Path.GetFileName(f) },
                            { "version", (int?)data["bundleVersion"] ?? 1 }, { "filesize", new FileInfo(f).Length }
                        });
                return list;
            }
            if (api == "log")
            {
                Logs.Add(Encoding.UTF8.GetString(body));
                return new JObject { { "status", "ok" } };
            }
            return null;
        }

        JObject Versions(string platform)
        {
            var v = data["versions"] as JObject ?? new JObject { { "latest", "0" }, { "least", "0" } };
            return v[platform] as JObject ?? v;
        }

        // GS.Server's calls (see the game's ServerAPI).
        object Call(string api, IDictionary<object, object> p, string authorization)
        {
            if (api == "login") return Login(p);
            if (api.StartsWith("versions/")) return Plain(Versions(api.Substring("versions/".Length)));
            if (api == "events" || api == "offers" || api == "lootboxes")
                return Plain(data[api] ?? new JArray());

            var user = users.FirstOrDefault(u => authorization != null && "Bearer " + u.Session == authorization);
            if (user == null) throw new Fail(401, 3, "Unauthorized");
            long now = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            switch (api)
            {
                case "check":
                    return new Dictionary<string, object>
                    {
                        { "requests", GiftsTo(user, true).Count() }, { "gifts", GiftsTo(user, false).Count() },
                        { "check", user.Check }, { "ts", now }
                    };
                case "save":
                    if (Long(p, "check") != user.Check) throw new Fail(409, 100, "State check mismatch");
                    user.State = p.TryGetValue("state", out var s) ? s as byte[] : null;
                    user.Val = p.TryGetValue("val", out var val) ? val : null;
                    user.V = Long(p, "v");
                    user.SavedAt = now;
                    user.Check = NewCheck();
                    return new Dictionary<string, object> { { "check", user.Check } };
                case "name":
                    user.Name = Str(p, "name");
                    return null;
                case "problem":
                    Logs.Add("problem from " + user.Id + ": " + Str(p, "message"));
                    return null;
                case "deposit":
                    throw new Fail(403, 5, "Store receipt not verified");
                case "tournaments":
                case "tournaments/update":
                    // A won level sends its own points; they add to the player's tournament score.
                    if (api == "tournaments/update") user.Score += Long(p, "score");
                    var active = new List<object>();
                    foreach (var t in (data["tournaments"] as JArray ?? new JArray()).OfType<JObject>())
                    {
                        var row = (Dictionary<string, object>)Plain(t);
                        row["score"] = user.Score;
                        row["position"] = 1 + users.Count(u => u.Score > user.Score);
                        active.Add(row);
                    }
                    return new Dictionary<string, object> { { "now", now }, { "active", active }, { "completed", new List<object>() } };
                case "fb/gifts":
                    return new Dictionary<string, object> { { "requests", GiftItems(user, true) }, { "gifts", GiftItems(user, false) } };
                case "fb/gifts/send":
                    if (string.IsNullOrEmpty(user.Fb)) throw new Fail(400, 101, "No Facebook account linked");
                    foreach (var to in List(p, "to"))
                        gifts.Add(new Gift { From = user.Fb, To = to, Request = Bool(p, "requests"), Date = DateTime.UtcNow.ToString("o") });
                    return null;
                case "fb/gifts/accept":
                    var from = new HashSet<string>(List(p, "from"));
                    gifts.RemoveAll(g => g.To == user.Fb && g.Request == Bool(p, "requests") && from.Contains(g.From));
                    return null;
            }
            if (api.StartsWith("load/"))
            {
                long check;
                long.TryParse(api.Substring("load/".Length), out check);
                var load = new Dictionary<string, object> { { "check", user.Check }, { "id", user.Id.ToString() }, { "ts", now }, { "name", user.Name } };
                // The client's check is the server's: it holds this save already, so no state is sent.
                if (user.State != null && check != user.Check)
                {
                    load["state"] = user.State;
                    load["val"] = user.Val;
                    load["v"] = user.V;
                }
                return load;
            }
            throw new Fail(404, 1, "Method not found: " + api);
        }

        // Finds the account by session, then by a linked id, then by device; else makes one.
        object Login(IDictionary<object, object> p)
        {
            string session = Bool(p, "byToken") ? null : Str(p, "session");
            string fb = Str(p, "fb"), gplay = Str(p, "gplay"), gc = Str(p, "gc"), device = Str(p, "device");
            int reason = 4;
            var user = session == null ? null : users.FirstOrDefault(u => u.Session == session);
            if (user == null && fb != null) { user = users.FirstOrDefault(u => u.Fb == fb); reason = 1; }
            if (user == null && gplay != null) { user = users.FirstOrDefault(u => u.GPlay == gplay); reason = 2; }
            if (user == null && gc != null) { user = users.FirstOrDefault(u => u.GameCenter == gc); reason = 3; }
            if (user == null && device != null) { user = users.FirstOrDefault(u => u.Device == device); reason = 4; }
            if (user == null)
            {
                user = new User { Id = (ulong)users.Count + 1, Device = device, Check = NewCheck() };
                reason = 4;
                users.Add(user);
            }
            user.Fb = fb ?? user.Fb;
            user.GPlay = gplay ?? user.GPlay;
            user.GameCenter = gc ?? user.GameCenter;
            user.Session = Guid.NewGuid().ToString("N");
            return new Dictionary<string, object>
            {
                { "id", user.Id }, { "reason", reason }, { "session", user.Session }, { "ab", new List<object>() }
            };
        }

        IEnumerable<Gift> GiftsTo(User user, bool requests)
        {
            return gifts.Where(g => user.Fb != null && g.To == user.Fb && g.Request == requests);
        }

        List<object> GiftItems(User user, bool requests)
        {
            return GiftsTo(user, requests).Select(g => (object)new Dictionary<string, object> { { "id", g.From }, { "date", g.Date } }).ToList();
        }

        long NewCheck() { return random.NextInt64(1, long.MaxValue); }

        static string Str(IDictionary<object, object> p, string k)
        {
            object v;
            return p.TryGetValue(k, out v) && v != null && !(v is string && (string)v == "") ? Convert.ToString(v) : null;
        }

        static long Long(IDictionary<object, object> p, string k)
        {
            object v;
            return p.TryGetValue(k, out v) && v != null ? Convert.ToInt64(v) : 0;
        }

        static bool Bool(IDictionary<object, object> p, string k)
        {
            object v;
            return p.TryGetValue(k, out v) && v is bool && (bool)v;
        }

        static IEnumerable<string> List(IDictionary<object, object> p, string k)
        {
            object v;
            return p.TryGetValue(k, out v) && v is object[] ? ((object[])v).Select(Convert.ToString) : Enumerable.Empty<string>();
        }

        // A JSON value from server.json as the plain values MessagePack writes.
        static object Plain(JToken t)
        {
            switch (t.Type)
            {
                case JTokenType.Object: return ((JObject)t).Properties().ToDictionary(x => x.Name, x => Plain(x.Value));
                case JTokenType.Array: return t.Select(Plain).ToList();
                case JTokenType.Null: return null;
                default: return ((JValue)t).Value;
            }
        }
    }
}
