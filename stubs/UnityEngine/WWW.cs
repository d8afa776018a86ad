// Stand-ins for the legacy UnityEngine.WWW download (a yieldable GET over the same HTTP path as
// UnityWebRequest, so the host setting and the device's network state apply) and WWWForm (an
// application/x-www-form-urlencoded body for UnityWebRequest.Post). EscapeURL is form-encoding:
// spaces become '+', other reserved bytes %xx in the given encoding (UTF-8 by default).
using System.Collections.Generic;
using System.Text;
using System.Web;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        readonly UnityWebRequest m_Request;

        public WWW(string url)
        {
            m_Request = UnityWebRequest.Get(url);
            m_Request.SendWebRequest();
        }

        public bool isDone => m_Request.isDone;
        public override bool keepWaiting => !m_Request.isDone;

        public string error
        {
            get
            {
                if (!m_Request.isDone || m_Request.error == null) return null;
                return m_Request.isHttpError ? m_Request.error.Substring("HTTP/1.1 ".Length) : m_Request.error;
            }
        }

        public byte[] bytes => m_Request.isDone ? m_Request.downloadHandler.data : new byte[0];
        public string text => m_Request.isDone ? m_Request.downloadHandler.text : "";

        public static string EscapeURL(string s) => EscapeURL(s, Encoding.UTF8);

        public static string EscapeURL(string s, Encoding e) => s == null ? null : HttpUtility.UrlEncode(s, e);
    }

    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) => m_Fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());

        public Dictionary<string, string> headers => new Dictionary<string, string> { ["Content-Type"] = "application/x-www-form-urlencoded" };

        public byte[] data
        {
            get
            {
                var sb = new StringBuilder();
                foreach (KeyValuePair<string, string> f in m_Fields)
                {
                    if (sb.Length > 0) sb.Append('&');
                    sb.Append(WWW.EscapeURL(f.Key)).Append('=').Append(WWW.EscapeURL(f.Value));
                }
                return Encoding.UTF8.GetBytes(sb.ToString());
            }
        }
    }
}
