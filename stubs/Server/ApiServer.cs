// The stand-in of the app's web API: an HttpListener on 127.0.0.1 that answers the endpoints the
// app calls, each as {code, message, data}, from the data file beside it (data.json) and from
// state it keeps in memory (SMS codes, tokens, carts, orders, ...); an area's data may sit in its
// own file beside it (data.<area>.json), whose top-level keys join data.json's (objects under the same
// key in several files join into one, e.g. each subject's "lessons"). Requests are JSON objects
// posted to the endpoint's path; the login token comes in the "Token" header. Any other GET is a
// file from the files/ folder (pictures, sounds, bundles, hotfix sets), by its path.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading;

namespace StandIn.Server
{
    public sealed class Request
    {
        public JsonObject Body;
        public string Token;
        public ApiServer Server;

        public string Str(string key) => Body[key] == null ? null : Body[key] is JsonValue v && v.TryGetValue(out string s) ? s : Body[key].ToJsonString();
        public int Int(string key) => int.TryParse(Str(key), out int n) ? n : 0;
        public bool Bool(string key) => Body[key] is JsonValue v && v.TryGetValue(out bool b) ? b : Str(key) == "true";
        public List<int> Ids(string key) => (Body[key] as JsonArray)?.Select(n => (int)n).ToList() ?? new List<int>();

        /// <summary>{total, rows} of one page (pageSize, pageIndex from 1).</summary>
        public JsonObject Page(List<JsonObject> all)
        {
            int size = Int("pageSize") > 0 ? Int("pageSize") : all.Count;
            int index = Math.Max(1, Int("pageIndex"));
            var rows = new JsonArray();
            foreach (JsonObject row in all.Skip((index - 1) * size).Take(size)) rows.Add(row);
            return new JsonObject { ["total"] = all.Count, ["rows"] = rows };
        }
    }

    public sealed class Reply
    {
        public int Code;
        public string Message;
        public JsonNode Data;
        /// <summary>A plain-text answer instead of the JSON reply (an outside service's format).</summary>
        public string PlainText;

        public static Reply Ok(JsonNode data = null, string message = "成功") => new Reply { Code = 0, Message = message, Data = data };
        public static Reply Fail(string message, int code = 1) => new Reply { Code = code, Message = message };
        public static Reply Text(string text) => new Reply { PlainText = text };

        static readonly JsonSerializerOptions JsonOptions = new JsonSerializerOptions { Encoder = System.Text.Encodings.Web.JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

        public string ToJson() => new JsonObject { ["code"] = Code, ["message"] = Message, ["data"] = Data }.ToJsonString(JsonOptions);
    }

    public sealed class ApiServer : IDisposable
    {
        readonly HttpListener m_Listener = new HttpListener();
        readonly Dictionary<string, Func<Request, Reply>> m_Routes = new Dictionary<string, Func<Request, Reply>>(StringComparer.OrdinalIgnoreCase);
        readonly object m_Lock = new object();
        readonly string m_FilesDir;
        Thread m_Thread;

        public int Port { get; }
        /// <summary>The data file's content; endpoints read it and keep their changes in memory.</summary>
        public JsonObject Data { get; }
        public TextWriter Log = Console.Out;
        /// <summary>Each endpoint's state, by its name.</summary>
        public readonly Dictionary<string, object> State = new Dictionary<string, object>();

        public ApiServer(int port, string dataFile = null)
        {
            string dir = AppContext.BaseDirectory;
            dataFile = dataFile ?? Path.Combine(dir, "data.json");
            m_FilesDir = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(dataFile)), "files");
            var options = new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip, AllowTrailingCommas = true };
            Data = JsonNode.Parse(File.ReadAllText(dataFile), null, options).AsObject();
            string stem = Path.GetFileNameWithoutExtension(dataFile);
            foreach (string part in Directory.GetFiles(Path.GetDirectoryName(Path.GetFullPath(dataFile)), stem + ".*.json"))
                foreach (var pair in JsonNode.Parse(File.ReadAllText(part), null, options).AsObject().ToList())
                {
                    if (Data[pair.Key] is JsonObject existing && pair.Value is JsonObject incoming)
                        foreach (var member in incoming.ToList()) existing[member.Key] = member.Value?.DeepClone();
                    else Data[pair.Key] = pair.Value?.DeepClone();
                }
            Port = port;
            Endpoints.Register(this);
        }

        public void Route(string path, Func<Request, Reply> handler) => m_Routes[path.Trim('/')] = handler;

        public T GetState<T>(string name) where T : new()
        {
            if (!State.TryGetValue(name, out object s)) State[name] = s = new T();
            return (T)s;
        }

        public void Start()
        {
            m_Listener.Prefixes.Add("http://127.0.0.1:" + Port + "/");
            m_Listener.Start();
            m_Thread = new Thread(Loop) { IsBackground = true, Name = "stand-in server" };
            m_Thread.Start();
            Log.WriteLine("server: listening on http://127.0.0.1:" + Port + "/");
        }

        void Loop()
        {
            while (m_Listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = m_Listener.GetContext(); }
                catch (Exception) { return; }
                ThreadPool.QueueUserWorkItem(_ => Handle(ctx));
            }
        }

        static string NormalPath(string raw)
        {
            var parts = new List<string>();
            foreach (string p in raw.Split('/')) if (p.Length > 0) parts.Add(Uri.UnescapeDataString(p));
            return string.Join("/", parts);
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = NormalPath(ctx.Request.Url.AbsolutePath);
                if (m_Routes.TryGetValue(path, out Func<Request, Reply> handler))
                {
                    string text = new StreamReader(ctx.Request.InputStream, Encoding.UTF8).ReadToEnd();
                    JsonObject body = string.IsNullOrWhiteSpace(text) ? new JsonObject() : JsonNode.Parse(text) as JsonObject ?? new JsonObject();
                    foreach (string key in ctx.Request.QueryString.AllKeys)
                        if (key != null && body[key] == null) body[key] = ctx.Request.QueryString[key];
                    var req = new Request { Body = body, Token = ctx.Request.Headers["Token"] ?? "", Server = this };
                    Reply reply;
                    lock (m_Lock) reply = handler(req);
                    if (reply.PlainText != null) Send(ctx, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(reply.PlainText));
                    else Send(ctx, 200, "application/json; charset=utf-8", Encoding.UTF8.GetBytes(reply.ToJson()));
                    return;
                }
                string file = Path.GetFullPath(Path.Combine(m_FilesDir, path));
                if (file.StartsWith(m_FilesDir + Path.DirectorySeparatorChar) && File.Exists(file))
                {
                    Send(ctx, 200, "application/octet-stream", File.ReadAllBytes(file));
                    return;
                }
                Send(ctx, 404, "text/plain", Encoding.UTF8.GetBytes("not found: " + path));
            }
            catch (Exception e)
            {
                Log.WriteLine("server: " + e);
                try { Send(ctx, 500, "text/plain", Encoding.UTF8.GetBytes(e.Message)); } catch (Exception) { }
            }
        }

        static void Send(HttpListenerContext ctx, int status, string type, byte[] bytes)
        {
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type;
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }

        public void Dispose()
        {
            try { m_Listener.Stop(); m_Listener.Close(); } catch (Exception) { }
        }
    }
}
