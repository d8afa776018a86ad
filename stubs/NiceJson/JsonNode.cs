// Stand-in for NiceJson's JsonNode, the base of src/NiceJson/JsonObject.cs: the null literal, JSON
// string escaping and the abstract ToJsonString that each node writes itself with.
using System;
using System.Text;

namespace NiceJson
{
    [Serializable]
    public abstract class JsonNode
    {
        public const string STRING_LITERAL_NULL = "null";

        /// <summary>The text for inside JSON double quotes: quote, backslash and control characters escaped.</summary>
        public static string EscapeString(string s)
        {
            if (s == null) return "";
            var sb = new StringBuilder(s.Length + 8);
            foreach (char c in s)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\b': sb.Append("\\b"); break;
                    case '\f': sb.Append("\\f"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < 0x20) sb.Append("\\u").Append(((int)c).ToString("x4"));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public abstract string ToJsonString();
    }
}
