// Stand-in for Android.OS, Android.Net, Android.Runtime and Android.Resource (Mono.Android): Bundle, Process, Build, Uri, ResourceIdManager.
using Android.App;

namespace Android.OS
{
    /// <summary>Saved instance state (never restored here: OnCreate gets null).</summary>
    public class Bundle
    {
    }

    /// <summary>The app's process.</summary>
    public static class Process
    {
        public static int MyPid() => System.Environment.ProcessId;

        /// <summary>Ends the app at once: no further lifecycle callbacks.</summary>
        public static void KillProcess(int pid)
        {
            Phone.End();
        }
    }

    public static class Build
    {
        public static class VERSION
        {
            /// <summary>The phone runs Android 10.</summary>
            public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
        }
    }

    public enum BuildVersionCodes
    {
        O = 26,
        P = 28,
        Q = 29,
    }
}

namespace Android.Net
{
    /// <summary>An Android URI (kept as text; scheme and host parsed when present).</summary>
    public class Uri
    {
        private readonly string _text;

        private Uri(string text)
        {
            _text = text;
        }

        public string Scheme => _text.IndexOf(':') is var i && i > 0 ? _text.Substring(0, i) : null;

        public string Host => System.Uri.TryCreate(_text, System.UriKind.Absolute, out var uri) ? uri.Host : null;

        public static Uri Parse(string text) => new Uri(text);

        public override string ToString() => _text;
    }
}

namespace Android.Runtime
{
    /// <summary>Xamarin.Android fixes library resource ids from the app's Resource class; here the ids are the app's own, so there is nothing to fix.</summary>
    public static class ResourceIdManager
    {
        public static void UpdateIdValues()
        {
        }
    }
}

namespace Android
{
    /// <summary>The platform's own resources.</summary>
    public static class Resource
    {
        public static class Animation
        {
            public const int SlideInLeft = 17432578;
            public const int SlideOutRight = 17432579;
        }
    }
}
