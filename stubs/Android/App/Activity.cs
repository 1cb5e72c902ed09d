// Stand-in for Android.App.Activity, Application, Service and the manifest attributes (Mono.Android): the
// lifecycle is run by Phone's activity stack; the attributes play the manifest's role.
using System;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using Android.Views;
using Android.Widget;

namespace Android.App
{
    /// <summary>A screen of the app. Phone runs its lifecycle: OnCreate, OnResume, OnPause, OnNewIntent.</summary>
    public class Activity : Context
    {
        private bool _resumed;

        /// <summary>The intent that started the activity.</summary>
        public Intent Intent { get; set; }

        /// <summary>The activity's content views (FindViewById searches them).</summary>
        internal FrameLayout Content { get; } = new FrameLayout();

        public View FindViewById(int id) => Content.FindViewById(id);

        /// <summary>Pops this activity and resumes the one below (nothing when already finished).</summary>
        public void Finish() => Phone.Finish(this);

        /// <summary>The back button; by default the activity finishes.</summary>
        public virtual void OnBackPressed() => Finish();

        protected virtual void OnCreate(Bundle savedInstanceState)
        {
        }

        protected virtual void OnResume()
        {
        }

        protected virtual void OnPause()
        {
        }

        protected virtual void OnNewIntent(Intent intent)
        {
        }

        internal void PerformCreate() => OnCreate(null);

        internal void PerformResume()
        {
            if (!_resumed)
            {
                _resumed = true;
                OnResume();
            }
        }

        internal void PerformPause()
        {
            if (_resumed)
            {
                _resumed = false;
                OnPause();
            }
        }

        internal void PerformNewIntent(Intent intent) => OnNewIntent(intent);
    }

    /// <summary>The app's process-wide context.</summary>
    public class Application : Context
    {
        /// <summary>Name of the notification system service.</summary>
        public const string NotificationService = "notification";

        /// <summary>The Application context (set by Phone.Start).</summary>
        public static Context Context { get; internal set; }
    }

    /// <summary>A background component the system creates (here: Firebase's services).</summary>
    public class Service : Context
    {
    }

    /// <summary>Manifest entry of an activity.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ActivityAttribute : Attribute
    {
        public string Label { get; set; }
        public bool MainLauncher { get; set; }
        public LaunchMode LaunchMode { get; set; }
    }

    /// <summary>Manifest entry of a service.</summary>
    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ServiceAttribute : Attribute
    {
    }

    /// <summary>Manifest intent filter: the actions (and data scheme/host) a component receives.</summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class IntentFilterAttribute : Attribute
    {
        public IntentFilterAttribute(string[] actions)
        {
            Actions = actions;
        }

        public string[] Actions { get; }
        public string[] Categories { get; set; }
        public string DataScheme { get; set; }
        public string DataHost { get; set; }
    }
}

namespace Android.Content.PM
{
    /// <summary>How an activity is launched when an instance exists.</summary>
    public enum LaunchMode
    {
        Multiple = 0,
        SingleTop = 1,
    }
}
