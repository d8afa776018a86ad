// The stand-in's host setting: the code's URLs name the app's real hosts, which do not exist
// here. The setting STANDIN_HOSTS maps them to the stand-in server on this machine:
//   STANDIN_HOSTS="openapi.mindgame-learning.example=127.0.0.1:5080;*=127.0.0.1:5080"
// Entries are `host=target` separated by `;`. A host may carry a port ("192.168.10.39:4567") to
// match only that port; without one it matches any port. Host `*` maps every other host that is
// not a loopback address. A target is `ADDRESS:PORT`, optionally with its scheme
// (`http://127.0.0.1:5080`; http by default). Every web request (UnityWebRequest, WWW) rewrites
// its URL's scheme and authority through Map before it is sent; path and query are kept. A request
// whose host is still not a loopback address after the mapping is not sent at all: it fails as a
// network error, as a host that cannot be resolved would (this machine reaches no other host).
// Tests set the mapping in code with Hosts.Set(spec); Hosts.Set(null) returns to the setting.
using System;
using System.Collections.Generic;
using System.Net;

namespace StandIn
{
    public static class Hosts
    {
        static readonly object s_Lock = new object();
        static string s_Spec;
        static Dictionary<string, string> s_Map;
        static string s_Spec0;

        /// <summary>Sets the mapping (same format as STANDIN_HOSTS); null returns to the setting.</summary>
        public static void Set(string spec)
        {
            lock (s_Lock)
            {
                s_Spec = spec;
            }
        }

        static Dictionary<string, string> Current()
        {
            lock (s_Lock)
            {
                string spec = s_Spec ?? Environment.GetEnvironmentVariable("STANDIN_HOSTS");
                if (s_Map != null && spec == s_Spec0) return s_Map;
                var map = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                foreach (string part in (spec ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries))
                {
                    int eq = part.IndexOf('=');
                    if (eq <= 0 || eq == part.Length - 1) throw new FormatException("STANDIN_HOSTS: '" + part + "' is not host=address:port");
                    string target = part.Substring(eq + 1).Trim();
                    if (target.IndexOf("://", StringComparison.Ordinal) < 0) target = "http://" + target;
                    map[part.Substring(0, eq).Trim()] = target.TrimEnd('/');
                }
                s_Spec0 = spec;
                return s_Map = map;
            }
        }

        /// <summary>True for localhost, 127.0.0.0/8 and ::1.</summary>
        public static bool IsLoopback(string host)
        {
            host = host.Trim('[', ']');
            if (string.Equals(host, "localhost", StringComparison.OrdinalIgnoreCase)) return true;
            return IPAddress.TryParse(host, out IPAddress ip) && IPAddress.IsLoopback(ip);
        }

        // Splits "scheme://authority/rest" into its parts; false for anything that is not such a URL.
        internal static bool Split(string url, out string scheme, out string authority, out string rest)
        {
            scheme = authority = rest = null;
            int sep = url.IndexOf("://", StringComparison.Ordinal);
            if (sep <= 0) return false;
            scheme = url.Substring(0, sep);
            int start = sep + 3;
            int end = url.IndexOfAny(new[] { '/', '?', '#' }, start);
            if (end < 0) end = url.Length;
            authority = url.Substring(start, end - start);
            int at = authority.LastIndexOf('@');
            if (at >= 0) authority = authority.Substring(at + 1);
            rest = url.Substring(end);
            return true;
        }

        internal static string HostOf(string authority)
        {
            if (authority.StartsWith("[", StringComparison.Ordinal))
            {
                int close = authority.IndexOf(']');
                return close > 0 ? authority.Substring(0, close + 1) : authority;
            }
            int colon = authority.LastIndexOf(':');
            return colon >= 0 ? authority.Substring(0, colon) : authority;
        }

        /// <summary>The URL a request really goes to: its scheme and authority mapped, path and query kept.</summary>
        public static string Map(string url)
        {
            if (url == null || !Split(url, out string scheme, out string authority, out string rest)) return url;
            if (!scheme.Equals("http", StringComparison.OrdinalIgnoreCase) && !scheme.Equals("https", StringComparison.OrdinalIgnoreCase)) return url;
            Dictionary<string, string> map = Current();
            string host = HostOf(authority);
            if (map.TryGetValue(authority, out string target) || map.TryGetValue(host, out target)
                || (!IsLoopback(host) && map.TryGetValue("*", out target)))
                return target + rest;
            return url;
        }
    }
}
