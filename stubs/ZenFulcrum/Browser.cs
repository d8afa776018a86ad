// Stand-in for ZFBrowser's Browser component (the embedded web page), in the project's modified
// form (public `_url`, the `regFun` event). No page renders here: the browser keeps its URL or the
// HTML it was given and logs each load; a load, reload or change of Url completes on the next
// frame, raising regFun and then onLoad with {"status":200,"url":...} (several loads asked in one
// frame complete once). While the device's network is off, an http(s) page fails instead:
// onFetchError gets {"error":"ERR_INTERNET_DISCONNECTED","url":...}. EvalJS keeps every script in
// EvaluatedScripts and resolves on the next frame with a null JSONNode (no script engine runs).
// The page's own calls into the program come from the device's input, the command
//   js NAME [JSON]
// which calls the function NAME that an active browser registered (RegisterFunction) with its
// argument list: JSON (the rest of the line as typed) is the argument array, or a single argument
// when it is not an array; single quotes may stand for double ones when the text holds no double
// quote (`js OpenKPoint {'kid':'12','token':'t'}`); text that is not JSON is passed as one string
// argument. No argument gives an empty list. What the page answers to a script the program runs
// (EvalJS) comes from the device's input too, the command
//   jsreturn SCRIPT [JSON]
// after which the page answers that exact script text with JSON (same rules as for `js`; no JSON
// answers null) on every browser of the scene; a script without an answer resolves with null.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class Browser : MonoBehaviour
    {
        public delegate void JSCallback(JSONNode args);

        public enum NewWindowAction
        {
            Ignore = 1,
            Redirect = 2,
            NewBrowser = 3,
        }

        public string _url;

        /// <summary>The HTML given to LoadHTML, or null while the browser shows a URL.</summary>
        public string Html { get; private set; }

        /// <summary>Every script passed to EvalJS, in order.</summary>
        public readonly List<string> EvaluatedScripts = new List<string>();

        readonly Dictionary<string, JSCallback> m_Functions = new Dictionary<string, JSCallback>();
        readonly Dictionary<string, JSONNode> m_Answers = new Dictionary<string, JSONNode>();
        readonly List<KeyValuePair<float, Action>> m_Replacers = new List<KeyValuePair<float, Action>>();
        readonly CookieManager m_Cookies = new CookieManager();
        [NonSerialized] bool m_LoadPending;
        [NonSerialized] bool m_Loaded;

        public event Action regFun;
        public event Action<JSONNode> onLoad;
        public event Action<JSONNode> onFetchError;

        static Browser()
        {
            Device.Commands["js"] = RunCommand;
            Device.Commands["jsreturn"] = SetAnswer;
        }

        public string Url
        {
            get => _url;
            set
            {
                _url = value;
                Html = null;
                QueueLoad();
            }
        }

        public IBrowserUI UIHandler { get; set; }

        public CookieManager CookieManager => m_Cookies;

        void Start()
        {
            if (!m_Loaded && !string.IsNullOrEmpty(_url)) QueueLoad();
        }

        void Update()
        {
            foreach (KeyValuePair<float, Action> r in m_Replacers.ToList())
                if (Time.time >= r.Key - 1e-5f)
                {
                    m_Replacers.Remove(r);
                    r.Value?.Invoke();
                }
        }

        public void LoadHTML(string html, string url = null)
        {
            Html = html ?? "";
            if (url != null) _url = url;
            QueueLoad();
        }

        public void Reload(bool force = false) => QueueLoad();

        void QueueLoad()
        {
            if (m_LoadPending) return;
            m_LoadPending = true;
            Engine.Post(FinishLoad);
        }

        void FinishLoad()
        {
            m_LoadPending = false;
            if (this == null) return;
            m_Loaded = true;
            string url = Html != null ? (_url ?? "about:blank") : _url ?? "";
            bool http = url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase);
            if (Html == null && http && Application.internetReachability == NetworkReachability.NotReachable)
            {
                Debug.Log("Browser: cannot load " + url + " (no network)");
                JSONNode err = JSONNode.Parse("{\"error\":\"ERR_INTERNET_DISCONNECTED\",\"url\":" + System.Text.Json.JsonSerializer.Serialize(url) + "}");
                Engine.Guard(() => onFetchError?.Invoke(err));
                return;
            }
            Debug.Log(Html != null ? "Browser: loaded HTML (" + Html.Length + " characters) as " + url : "Browser: loaded " + url);
            JSONNode data = JSONNode.Parse("{\"status\":200,\"url\":" + System.Text.Json.JsonSerializer.Serialize(url) + "}");
            Engine.Guard(() => regFun?.Invoke());
            Engine.Guard(() => onLoad?.Invoke(data));
        }

        public void RegisterFunction(string name, JSCallback callback) => m_Functions[name] = callback;

        public IPromise<JSONNode> EvalJS(string script, string scriptURL = "scripted command")
        {
            EvaluatedScripts.Add(script);
            var promise = new Promise<JSONNode>();
            JSONNode answer = m_Answers.TryGetValue(script, out JSONNode a) ? a : JSONNode.NullNode;
            Engine.Post(() => promise.Resolve(answer));
            return promise;
        }

        /// <summary>Runs the replacer after delay seconds (the page it would replace is not drawn here).</summary>
        public void QueuePageReplacer(Action replacer, float delay) => m_Replacers.Add(new KeyValuePair<float, Action>(Time.time + delay, replacer));

        /// <summary>Nothing: no page is drawn here, so it has no size.</summary>
        public void Resize(int width, int height) { }

        /// <summary>Nothing: no page here opens a window.</summary>
        public void SetNewWindowHandler(NewWindowAction action, INewWindowHandler newWindowHandler) { }

        static void RunCommand(string[] a)
        {
            if (a.Length < 2) throw new ArgumentException("js: usage: js NAME [JSON]");
            string name = a[1];
            Browser browser = Engine.AllSceneObjects().Where(g => g.activeInHierarchy)
                .SelectMany(g => g.GetComponents<Browser>())
                .FirstOrDefault(b => b.enabled && b.m_Functions.ContainsKey(name));
            if (browser == null) throw new InvalidOperationException("js: no active browser has registered " + name);
            JSONNode args = Arguments(Device.RestOfLine(2));
            JSCallback fn = browser.m_Functions[name];
            Engine.Guard(() => fn(args));
        }

        static void SetAnswer(string[] a)
        {
            if (a.Length < 2) throw new ArgumentException("jsreturn: usage: jsreturn SCRIPT [JSON]");
            string text = Device.RestOfLine(2);
            JSONNode answer = string.IsNullOrWhiteSpace(text) ? JSONNode.NullNode : Value(text);
            foreach (Browser browser in Engine.AllSceneObjects().SelectMany(g => g.GetComponents<Browser>()))
                browser.m_Answers[a[1]] = answer;
        }

        // JSON as the page would write it (single quotes may stand for double ones), else the text.
        static JSONNode Value(string text)
        {
            string json = text.IndexOf('"') < 0 ? text.Replace('\'', '"') : text;
            try { return JSONNode.Parse(json); }
            catch (System.Text.Json.JsonException) { return JSONNode.FromString(text); }
        }

        static JSONNode Arguments(string text)
        {
            if (string.IsNullOrWhiteSpace(text)) return JSONNode.FromItems(new JSONNode[0]);
            JSONNode parsed = Value(text);
            return parsed.IsArray ? parsed : JSONNode.FromItems(new[] { parsed });
        }
    }

    public class CookieManager
    {
        public void ClearAll() => Debug.Log("Browser: all cookies cleared");
    }

    public static class BrowserNative
    {
        public static string ProfilePath;
    }

    public interface IBrowserUI
    {
    }

    public interface INewWindowHandler
    {
        Browser CreateBrowser(Browser parent);
    }
}
