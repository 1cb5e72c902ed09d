// Stand-in for the phone around the app (Android's system side): the activity stack, the browser, the
// notification shade and the push service, driven by the host (stubs/AndroidHost) through this class.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Android.Content;
using Firebase.Messaging;

namespace Android.App
{
    /// <summary>The phone's side that a person would act on: the host (stubs/AndroidHost) drives it.</summary>
    public static class Phone
    {
        private static readonly List<Activity> _stack = new List<Activity>();
        private static UiLoop _loop;
        private static Notification _lastNotification;
        private static bool _assembliesLoaded;

        /// <summary>The install's data folder (Application.Properties file, SecureStorage etc. live there). Set before Start.</summary>
        public static string DataDirectory { get; set; }

        /// <summary>The activity on top (null when the app has ended).</summary>
        public static Activity TopActivity => HasEnded || _stack.Count == 0 ? null : _stack[_stack.Count - 1];

        /// <summary>True once Process.KillProcess ran or the last activity finished.</summary>
        public static bool HasEnded { get; private set; }

        /// <summary>The URL a Custom Tab (the phone's browser) shows; null when no tab is open.</summary>
        public static string BrowserUrl { get; private set; }

        /// <summary>Everything the phone shows outside the app (notifications, store pages, opened URLs): one line each.</summary>
        public static Action<string> Output { get; set; } = Console.WriteLine;

        internal static UiLoop Loop => _loop;

        /// <summary>Creates the Application context and starts the [Activity(MainLauncher = true)] activity on the UI loop.</summary>
        public static void Start()
        {
            if (string.IsNullOrEmpty(DataDirectory))
            {
                DataDirectory = Path.Combine(AppContext.BaseDirectory, "phone-data");
            }
            DataDirectory = Path.GetFullPath(DataDirectory);
            var files = Path.Combine(DataDirectory, "files");
            Directory.CreateDirectory(files);
            // The app's special folders (LocalApplicationData, Personal) lie in its install, as on Android.
            Environment.SetEnvironmentVariable("XDG_DATA_HOME", files);
            Environment.SetEnvironmentVariable("HOME", DataDirectory);
            // The phone's locale: amounts and dates show as a US phone shows them.
            System.Globalization.CultureInfo.DefaultThreadCurrentCulture = System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("en-US");

            _loop = new UiLoop();
            System.Threading.SynchronizationContext.SetSynchronizationContext(_loop);
            LoadAppAssemblies();
            var main = ActivityTypes().FirstOrDefault(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
                ?? throw new InvalidOperationException("No [Activity(MainLauncher = true)] in the app.");
            Application.Context = new Application();
            Post(() => StartActivity(new Intent(Application.Context, main) { Action = Intent.ActionMain }));
        }

        /// <summary>Runs the UI loop on the calling thread until it is idle (no queued work for ~400 ms, no due timer); at most max (default 30 s).</summary>
        public static void RunUntilIdle(TimeSpan? max = null)
        {
            _loop.RunUntilIdle(max ?? TimeSpan.FromSeconds(30));
        }

        /// <summary>Posts an action to the UI loop.</summary>
        public static void Post(Action action) => _loop.Enqueue(action);

        /// <summary>The hardware back button: closes the browser tab if one is open, else the top activity's OnBackPressed.</summary>
        public static void PressBack()
        {
            if (BrowserUrl != null)
            {
                BrowserUrl = null;
                TopActivity?.PerformResume();
                return;
            }
            TopActivity?.OnBackPressed();
        }

        /// <summary>The browser reached a URL it does not load itself: the tab closes and the URL goes out as a VIEW intent.</summary>
        public static void OpenFromBrowser(string url)
        {
            BrowserUrl = null;
            var intent = new Intent(Intent.ActionView);
            intent.SetData(Android.Net.Uri.Parse(url));
            if (FindViewActivity(intent) == null)
            {
                TopActivity?.PerformResume();
            }
            StartActivity(intent);
        }

        /// <summary>A VIEW intent with this data to the MainLauncher activity (an app link).</summary>
        public static void OpenLink(string url)
        {
            var main = ActivityTypes().First(t => t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true);
            var intent = new Intent(Application.Context, main) { Action = Intent.ActionView };
            intent.SetData(Android.Net.Uri.Parse(url));
            intent.AddFlags(ActivityFlags.ClearTop);
            StartActivity(intent);
        }

        /// <summary>A Firebase message delivered to the app's [Service] whose IntentFilter is com.google.firebase.MESSAGING_EVENT.</summary>
        public static void DeliverPush(string title, string body, string pageUrl)
        {
            var type = AppTypes().FirstOrDefault(t => typeof(FirebaseMessagingService).IsAssignableFrom(t)
                && t.GetCustomAttributes<IntentFilterAttribute>().Any(f => f.Actions.Contains("com.google.firebase.MESSAGING_EVENT")));
            if (type == null)
            {
                Output("Push dropped: the app has no messaging service.");
                return;
            }
            var data = new Dictionary<string, string>();
            if (!string.IsNullOrEmpty(pageUrl))
            {
                data["PageUrl"] = pageUrl;
            }
            var service = (FirebaseMessagingService)Activator.CreateInstance(type);
            service.OnMessageReceived(new RemoteMessage(new RemoteMessage.Notification(title, body), data));
        }

        /// <summary>Taps the last notification shown: fires its PendingIntent. False when there is none to fire.</summary>
        public static bool TapNotification()
        {
            var pending = _lastNotification?.ContentIntent;
            if (pending == null || !pending.Send())
            {
                return false;
            }
            return true;
        }

        internal static void Show(Notification notification)
        {
            _lastNotification = notification;
            Output($"Notification: {notification.Title} | {notification.Text}");
        }

        /// <summary>Opens the browser tab on the URL; the top activity pauses under it.</summary>
        internal static void OpenBrowser(string url)
        {
            TopActivity?.PerformPause();
            BrowserUrl = url;
        }

        /// <summary>Ends the app at once (Process.KillProcess or an uncaught exception).</summary>
        internal static void End()
        {
            HasEnded = true;
            BrowserUrl = null;
            _stack.Clear();
            _loop?.Clear();
        }

        internal static void Crash(Exception ex)
        {
            Output("The app stopped: " + ex);
            End();
        }

        /// <summary>Context.StartActivity: explicit intents create (or, with ClearTop or SingleTop, reuse) the activity; VIEW intents go to a matching in-app activity or out of the app.</summary>
        internal static void StartActivity(Intent intent)
        {
            if (HasEnded)
            {
                return;
            }
            var type = intent.Component ?? FindViewActivity(intent);
            if (type == null)
            {
                Output("Opened outside the app: " + (intent.Data?.ToString() ?? intent.Action));
                return;
            }
            var existing = _stack.LastOrDefault(a => a.GetType() == type);
            var singleTop = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode == Content.PM.LaunchMode.SingleTop;
            if (existing != null && (intent.Flags & ActivityFlags.ClearTop) != 0)
            {
                while (TopActivity != existing)
                {
                    var above = TopActivity;
                    _stack.Remove(above);
                    above.PerformPause();
                }
            }
            var top = TopActivity;
            if (top != null && top == existing && (singleTop || (intent.Flags & ActivityFlags.ClearTop) != 0))
            {
                top.PerformPause();
                top.PerformNewIntent(intent);
                top.PerformResume();
                return;
            }
            top?.PerformPause();
            var activity = (Activity)Activator.CreateInstance(type);
            activity.Intent = intent;
            _stack.Add(activity);
            activity.PerformCreate();
            if (!HasEnded && TopActivity == activity && BrowserUrl == null)
            {
                activity.PerformResume();
            }
        }

        /// <summary>Activity.Finish: pops the activity and resumes the one below; the last one ends the app.</summary>
        internal static void Finish(Activity activity)
        {
            var wasTop = TopActivity == activity;
            if (!_stack.Remove(activity))
            {
                return;
            }
            activity.PerformPause();
            if (_stack.Count == 0)
            {
                End();
            }
            else if (wasTop && BrowserUrl == null)
            {
                TopActivity.PerformResume();
            }
        }

        /// <summary>Loads every dll of the app folder (Android loads the whole app; here the types are found by reflection).</summary>
        internal static void LoadAppAssemblies()
        {
            if (_assembliesLoaded)
            {
                return;
            }
            _assembliesLoaded = true;
            var loaded = new HashSet<string>(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetName().Name), StringComparer.OrdinalIgnoreCase);
            foreach (var path in Directory.GetFiles(AppContext.BaseDirectory, "*.dll"))
            {
                try
                {
                    var name = AssemblyName.GetAssemblyName(path);
                    if (loaded.Add(name.Name))
                    {
                        Assembly.Load(name);
                    }
                }
                catch (Exception)
                {
                    // Not a managed assembly, or one this runtime cannot load: Android would not load it either.
                }
            }
        }

        private static Type FindViewActivity(Intent intent)
        {
            if (intent.Action != Intent.ActionView || intent.Data == null)
            {
                return null;
            }
            return ActivityTypes().FirstOrDefault(t => t.GetCustomAttributes<IntentFilterAttribute>().Any(f =>
                f.Actions.Contains(Intent.ActionView)
                && string.Equals(f.DataScheme, intent.Data.Scheme, StringComparison.OrdinalIgnoreCase)
                && (f.DataHost == null || string.Equals(f.DataHost, intent.Data.Host, StringComparison.OrdinalIgnoreCase))));
        }

        private static IEnumerable<Type> ActivityTypes() => AppTypes().Where(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract);

        private static IEnumerable<Type> AppTypes()
        {
            foreach (var assembly in AppDomain.CurrentDomain.GetAssemblies())
            {
                if (assembly.IsDynamic || !assembly.GetReferencedAssemblies().Any(r => r.Name == "Mono.Android"))
                {
                    continue;
                }
                Type[] types;
                try
                {
                    types = assembly.GetTypes();
                }
                catch (ReflectionTypeLoadException ex)
                {
                    types = ex.Types.Where(t => t != null).ToArray();
                }
                foreach (var type in types)
                {
                    yield return type;
                }
            }
        }
    }
}
