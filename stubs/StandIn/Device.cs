// The stand-in of the device and its screen. No window or touch screen exists here: the device
// reads lines (from standard input when the program runs) and turns them into input:
//   click PATH          press and release on the object at PATH (UI handlers, or a 3D pick)
//   type PATH TEXT      enter TEXT into the input field at PATH and end the edit
//   drag PATH PATH      drag from the first object and drop on the second (which may be hidden
//                       by its full path, for a drop target that shows once the drag begins)
//   key NAME            press a key (Escape, D, ...) for one frame
//   android PATH METHOD [ARG]  the native Android host's UnitySendMessage to the object at PATH
//                       (ARG goes over as the method's parameter type)
//   net on|off          the device's network reachability
//   wait SECONDS        let the given seconds of game time pass
//   show                print the active objects with their texts
//   quit                end the program
// PATH is an object's path in the hierarchy (or a unique name), PATH#N the N-th object it names;
// quote it when it holds spaces.
// Other modules of the stand-in add commands to Commands (the browser adds `js`).
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using UnityEngine;

namespace StandIn
{
    public static class Device
    {
        public static readonly Dictionary<string, Action<string[]>> Commands = new Dictionary<string, Action<string[]>>();
        static readonly ConcurrentQueue<string> s_Lines = new ConcurrentQueue<string>();
        static float s_WaitUntil = -1;
        static volatile bool s_InputEnded;
        public static TextWriter Output = Console.Out;

        static Device()
        {
            Commands["click"] = a => Pointer.Click(Require(a, 1));
            Commands["type"] = a => Pointer.Type(Require(a, 1), a.Length > 2 ? string.Join(" ", a.Skip(2)) : "");
            Commands["drag"] = a => Pointer.Drag(Require(a, 1), Require(a, 2, true));
            Commands["key"] = a => Pointer.Key((KeyCode)Enum.Parse(typeof(KeyCode), a[1], true));
            Commands["android"] = a => Android(Require(a, 1), a[2], a.Length > 3 ? string.Join(" ", a.Skip(3)) : null);
            Commands["net"] = a => Application.internetReachability = a.Length > 1 && a[1] == "off"
                ? NetworkReachability.NotReachable : NetworkReachability.ReachableViaLocalAreaNetwork;
            Commands["wait"] = a => s_WaitUntil = Time.time + float.Parse(a[1], System.Globalization.CultureInfo.InvariantCulture);
            Commands["show"] = a => Output.Write(Show());
            Commands["quit"] = a => Application.Quit();
        }

        /// <summary>
        /// Finds the active object a command names: a hierarchy path, or a unique name; "PATH#N" is
        /// the N-th (from 1) of the active objects that PATH names, for lists of same-named objects.
        /// </summary>
        public static GameObject Find(string path)
        {
            System.Text.RegularExpressions.Match nth = System.Text.RegularExpressions.Regex.Match(path, @"^(.+)#(\d+)$");
            if (nth.Success) return Matches(nth.Groups[1].Value).ElementAtOrDefault(int.Parse(nth.Groups[2].Value) - 1);
            GameObject go = GameObject.Find(path);
            if (go == null) go = Matches(path).FirstOrDefault();
            return go;
        }

        static List<GameObject> Matches(string path)
        {
            string last = path.Split('/').Last();
            return Engine.ActiveSceneObjects().Where(g => PathOf(g).EndsWith("/" + path) || PathOf(g) == path || (path.IndexOf('/') < 0 && g.name == last)).ToList();
        }

        /// <summary>
        /// The host's message carries text: the device hands it over as the type of the parameter
        /// the receiving method takes (a bool, a number), e.g. `android Encry HandleAll true`.
        /// </summary>
        static void Android(GameObject go, string method, string arg)
        {
            Type type = go.GetComponents<MonoBehaviour>().Select(c => Engine.FindMethod(c.GetType(), method, 1)).FirstOrDefault(m => m != null)?.GetParameters()[0].ParameterType;
            go.SendMessage(method, arg != null && type != null && type.IsPrimitive ? Convert.ChangeType(arg, type, System.Globalization.CultureInfo.InvariantCulture) : arg);
        }

        static GameObject Require(string[] args, int index, bool orHidden = false)
        {
            if (args.Length <= index) throw new ArgumentException(args[0] + ": a path is missing");
            GameObject go = Find(args[index]) ?? (orHidden ? Engine.AllSceneObjects().FirstOrDefault(g => PathOf(g) == args[index]) : null);
            if (go == null) throw new ArgumentException(args[0] + ": no active object at " + args[index]);
            return go;
        }

        public static string PathOf(GameObject go)
        {
            var parts = new List<string>();
            for (Transform t = go.transform; t != null; t = t.parent) parts.Add(t.name);
            parts.Reverse();
            return string.Join("/", parts);
        }

        /// <summary>The active objects, one per line, with the text of any component that shows text.</summary>
        public static string Show()
        {
            var sb = new StringBuilder();
            foreach (GameObject go in Engine.ActiveSceneObjects())
            {
                string text = string.Join(" | ", go.m_Components.Select(TextOf).Where(s => !string.IsNullOrEmpty(s)));
                sb.Append(PathOf(go));
                if (text.Length > 0) sb.Append("  \"").Append(text.Replace("\n", "\\n")).Append('"');
                sb.Append('\n');
            }
            return sb.ToString();
        }

        static string TextOf(Component c)
        {
            if (!(c is Behaviour b) || !b.enabled) return null;
            PropertyInfo p = c.GetType().GetProperty("text", BindingFlags.Instance | BindingFlags.Public);
            return p != null && p.PropertyType == typeof(string) && p.CanRead ? p.GetValue(c) as string : null;
        }

        static string[] Split(string line)
        {
            var parts = new List<string>();
            var cur = new StringBuilder();
            bool quoted = false, any = false;
            foreach (char ch in line)
            {
                if (ch == '"') { quoted = !quoted; any = true; continue; }
                if (char.IsWhiteSpace(ch) && !quoted)
                {
                    if (any || cur.Length > 0) parts.Add(cur.ToString());
                    cur.Clear();
                    any = false;
                    continue;
                }
                cur.Append(ch);
            }
            if (any || cur.Length > 0) parts.Add(cur.ToString());
            return parts.ToArray();
        }

        /// <summary>The input line being run, as it was typed.</summary>
        public static string Line { get; private set; } = "";

        /// <summary>The raw text of the line being run after its first words (quotes kept).</summary>
        public static string RestOfLine(int words)
        {
            string rest = Line.TrimStart();
            for (int i = 0; i < words && rest.Length > 0; i++)
            {
                int end = 0;
                while (end < rest.Length && !char.IsWhiteSpace(rest[end])) end++;
                rest = rest.Substring(end).TrimStart();
            }
            return rest;
        }

        /// <summary>Runs one input line now.</summary>
        public static void Execute(string line)
        {
            Line = line;
            string[] args = Split(line.Trim());
            if (args.Length == 0 || args[0].StartsWith("#")) return;
            if (!Commands.TryGetValue(args[0], out Action<string[]> cmd))
            {
                Output.WriteLine("device: unknown command " + args[0]);
                return;
            }
            try { cmd(args); }
            catch (Exception e) { Output.WriteLine("device: " + e.Message); }
        }

        /// <summary>Runs the next queued lines that may run this frame; true while any wait or line is pending.</summary>
        public static bool Pump()
        {
            while (true)
            {
                if (s_WaitUntil >= 0)
                {
                    if (Time.time < s_WaitUntil - 1e-5f) return true;
                    s_WaitUntil = -1;
                }
                if (Pointer.Busy) return true;
                if (!s_Lines.TryDequeue(out string line)) return false;
                Execute(line);
                if (Pointer.Busy || s_WaitUntil >= 0) return true;
            }
        }

        /// <summary>
        /// The program's run: reads input lines from standard input and runs the player loop at the
        /// pace of real time until Application.Quit (or the end of the input, once it is all done),
        /// then destroys the scene.
        /// </summary>
        public static void Run()
        {
            var reader = new Thread(() =>
            {
                string line;
                while ((line = Console.In.ReadLine()) != null) s_Lines.Enqueue(line);
                s_InputEnded = true;
            }) { IsBackground = true };
            reader.Start();
            Engine.AddSystem(() => Pump());
            var clock = Stopwatch.StartNew();
            double next = 0;
            while (!Engine.QuitRequested)
            {
                Engine.Step();
                if (s_InputEnded && s_Lines.IsEmpty && s_WaitUntil < 0 && !Pointer.Busy) Application.Quit();
                next += Engine.FrameTime * 1000.0;
                double sleep = next - clock.Elapsed.TotalMilliseconds;
                if (sleep > 0) Thread.Sleep((int)sleep);
                else if (sleep < -1000) next = clock.Elapsed.TotalMilliseconds;
            }
            // As the player does when it quits, the scene's objects are destroyed (OnDestroy runs).
            Engine.Reset();
        }
    }
}
