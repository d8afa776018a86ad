// Stand-in for ZFBrowser's JSONNode: a read-only JSON value (parsed with System.Text.Json) that the
// browser hands to registered functions (their argument list), to onLoad / onFetchError and as
// EvalJS results. Indexing a missing key or index gives an invalid node, which converts to null /
// 0. Converted to string, a string node gives its text, null gives null, any other node its JSON
// text (so `(string)args[0]` reads an object argument as the JSON the page would have sent).
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text.Json;

namespace ZenFulcrum.EmbeddedBrowser
{
    public class JSONNode
    {
        enum Kind { Invalid, Null, Bool, Number, String, Array, Object }

        internal static readonly JSONNode InvalidNode = new JSONNode(Kind.Invalid, null);
        internal static readonly JSONNode NullNode = new JSONNode(Kind.Null, null);

        readonly Kind m_Kind;
        readonly object m_Value;
        readonly List<JSONNode> m_Items;
        readonly Dictionary<string, JSONNode> m_Members;

        JSONNode(Kind kind, object value)
        {
            m_Kind = kind;
            m_Value = value;
            if (kind == Kind.Array) m_Items = new List<JSONNode>();
            if (kind == Kind.Object) m_Members = new Dictionary<string, JSONNode>();
        }

        internal static JSONNode Parse(string json)
        {
            using JsonDocument doc = JsonDocument.Parse(json, new JsonDocumentOptions { AllowTrailingCommas = true });
            return From(doc.RootElement);
        }

        internal static JSONNode From(JsonElement e)
        {
            switch (e.ValueKind)
            {
                case JsonValueKind.True: return new JSONNode(Kind.Bool, true);
                case JsonValueKind.False: return new JSONNode(Kind.Bool, false);
                case JsonValueKind.Number: return new JSONNode(Kind.Number, e.GetDouble());
                case JsonValueKind.String: return new JSONNode(Kind.String, e.GetString());
                case JsonValueKind.Array:
                    var a = new JSONNode(Kind.Array, null);
                    foreach (JsonElement item in e.EnumerateArray()) a.m_Items.Add(From(item));
                    return a;
                case JsonValueKind.Object:
                    var o = new JSONNode(Kind.Object, null);
                    foreach (JsonProperty p in e.EnumerateObject()) o.m_Members[p.Name] = From(p.Value);
                    return o;
                default: return NullNode;
            }
        }

        internal static JSONNode FromString(string s) => new JSONNode(Kind.String, s);

        internal static JSONNode FromItems(IEnumerable<JSONNode> items)
        {
            var a = new JSONNode(Kind.Array, null);
            a.m_Items.AddRange(items);
            return a;
        }

        internal bool IsArray => m_Kind == Kind.Array;

        public JSONNode this[int index] => m_Kind == Kind.Array && index >= 0 && index < m_Items.Count ? m_Items[index] : InvalidNode;

        public JSONNode this[string key] => m_Kind == Kind.Object && key != null && m_Members.TryGetValue(key, out JSONNode v) ? v : InvalidNode;

        public int Count => m_Kind == Kind.Array ? m_Items.Count : m_Kind == Kind.Object ? m_Members.Count : 0;

        public static implicit operator string(JSONNode n)
        {
            if (n == null) return null;
            switch (n.m_Kind)
            {
                case Kind.Invalid:
                case Kind.Null: return null;
                case Kind.String: return (string)n.m_Value;
                default: return n.AsJSON;
            }
        }

        public static explicit operator int(JSONNode n)
        {
            if (n == null) return 0;
            switch (n.m_Kind)
            {
                case Kind.Number: return (int)(double)n.m_Value;
                case Kind.Bool: return (bool)n.m_Value ? 1 : 0;
                case Kind.String: return double.TryParse((string)n.m_Value, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (int)d : 0;
                default: return 0;
            }
        }

        public string AsJSON
        {
            get
            {
                switch (m_Kind)
                {
                    case Kind.Invalid:
                    case Kind.Null: return "null";
                    case Kind.Bool: return (bool)m_Value ? "true" : "false";
                    case Kind.Number: return ((double)m_Value).ToString("R", CultureInfo.InvariantCulture);
                    case Kind.String: return JsonSerializer.Serialize((string)m_Value);
                    case Kind.Array: return "[" + string.Join(",", m_Items.Select(i => i.AsJSON)) + "]";
                    default: return "{" + string.Join(",", m_Members.Select(kv => JsonSerializer.Serialize(kv.Key) + ":" + kv.Value.AsJSON)) + "}";
                }
            }
        }

        public override string ToString() => AsJSON;
    }
}
