using UnityEngine;

namespace Stores
{
    /// <summary>
    /// Crash reporting. The reporting service is outside this project: Init only records the app id
    /// and logs what it would report.
    /// </summary>
    public static class BuglyMain
    {
        public static string AppId { get; private set; }

        public static void Init(string appId)
        {
            AppId = appId;
            Application.logMessageReceived += (condition, stackTrace, type) =>
            {
                if (type == LogType.Exception)
                {
                    Debug.Log("Bugly(" + AppId + ") would report: " + condition);
                }
            };
        }
    }
}
