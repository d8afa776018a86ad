// The stand-in Android activity (what UnityPlayer.currentActivity gives). It records every call
// made on it, in order, and prints it to the program's output ("android: Switch(token)");
// it answers a value-returning call from Answers: method name -> value,
// filled at first use from the setting ANDROID_ACTIVITY ("GetToken=abc;GetClient=dev1;...").
// A method with no answer returns null (or the type's default). It is also the billing stand-in:
// a Pay call is answered, as the host does, by a message to GameManager's AlipayASOnResponse with
// PayResult, unpaid (cancelled) unless a test sets it.
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace StandIn
{
    public static class AndroidActivity
    {
        /// <summary>The calls made on the activity: method name and arguments.</summary>
        public static readonly List<(string Name, object[] Args)> Calls = new List<(string, object[])>();

        /// <summary>What a value-returning call answers, by method name.</summary>
        public static readonly Dictionary<string, string> Answers = Parse(Environment.GetEnvironmentVariable("ANDROID_ACTIVITY"));

        internal static readonly AndroidJavaObject Activity = new AndroidJavaObject();

        /// <summary>The payment SDK's result status for a Pay call: "6001" (cancelled) unless a test sets it.</summary>
        public static string PayResult = "6001";

        static Dictionary<string, string> Parse(string setting)
        {
            var answers = new Dictionary<string, string>();
            foreach (string entry in (setting ?? "").Split(';', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = entry.IndexOf('=');
                if (eq > 0) answers[entry.Substring(0, eq).Trim()] = entry.Substring(eq + 1);
            }
            return answers;
        }

        internal static void Record(string name, object[] args)
        {
            lock (Calls) Calls.Add((name, args ?? new object[0]));
            Device.Output.WriteLine("android: " + name + "(" + string.Join(", ", args ?? new object[0]) + ")");
            if (name == "Pay") Engine.Post(() => GameObject.Find("GameManager").SendMessage("AlipayASOnResponse", PayResult));
        }

        internal static T Answer<T>(string name)
        {
            if (!Answers.TryGetValue(name, out string v) || v == null) return default;
            if (typeof(T) == typeof(string) || typeof(T) == typeof(object)) return (T)(object)v;
            try { return (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture); }
            catch (Exception) { return default; }
        }
    }
}
