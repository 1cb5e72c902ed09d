// Stand-in for Microsoft.AppCenter, Microsoft.AppCenter.Analytics and Microsoft.AppCenter.Crashes (not
// served by any package registry): what the app records is written to the console, one line each; no network.
using System;
using System.Collections.Generic;
using System.Linq;

namespace Microsoft.AppCenter
{
    public static class AppCenter
    {
        public static void Start(string appSecret, params Type[] services) =>
            Record.Line($"started ({string.Join(", ", services.Select(s => s.Name))})");

        public static void SetUserId(string userId) => Record.Line($"user id: {userId}");
    }

    /// <summary>
    /// Writes one App Center record to the console.
    /// </summary>
    internal static class Record
    {
        public static void Line(string text, IDictionary<string, string> properties = null)
        {
            if (properties != null && properties.Count > 0)
            {
                text += " {" + string.Join(", ", properties.Select(p => $"{p.Key}: {p.Value}")) + "}";
            }
            Console.WriteLine("[appcenter] " + text.Replace("\r\n", "\n").Replace("\n", " | "));
        }
    }
}

namespace Microsoft.AppCenter.Analytics
{
    public static class Analytics
    {
        public static void TrackEvent(string name, IDictionary<string, string> properties = null) =>
            Record.Line($"event: {name}", properties);
    }
}

namespace Microsoft.AppCenter.Crashes
{
    public static class Crashes
    {
        public static void TrackError(Exception exception, IDictionary<string, string> properties = null) =>
            Record.Line($"error: {exception.GetType().FullName}: {exception.Message}", properties);
    }
}
