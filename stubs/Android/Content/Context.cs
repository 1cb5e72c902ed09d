// Stand-in for Android.Content and Android.Content.PM (Mono.Android): Context, Intent, ActivityFlags, PackageManager.
using System;
using System.Collections.Generic;
using Android.App;
using Android.Content.PM;

namespace Android.Content
{
    /// <summary>Access to the system: starting activities, system services, the package manager.</summary>
    public abstract class Context
    {
        private static NotificationManager _notifications;

        public PackageManager PackageManager { get; } = new PackageManager();

        public void StartActivity(Intent intent) => Phone.StartActivity(intent);

        public object GetSystemService(string name)
        {
            if (name == Application.NotificationService)
            {
                return _notifications ??= new NotificationManager();
            }
            return null;
        }
    }

    /// <summary>A message to start a component: explicit (a type) or implicit (an action with data).</summary>
    public class Intent
    {
        public const string ActionMain = "android.intent.action.MAIN";
        public const string ActionView = "android.intent.action.VIEW";
        public const string CategoryDefault = "android.intent.category.DEFAULT";
        public const string CategoryBrowsable = "android.intent.category.BROWSABLE";

        private readonly Dictionary<string, object> _extras = new Dictionary<string, object>();

        public Intent(string action)
        {
            Action = action;
        }

        public Intent(Context context, Type type)
        {
            Component = type;
        }

        public string Action { get; set; }
        public Android.Net.Uri Data { get; private set; }
        public ActivityFlags Flags { get; private set; }

        /// <summary>The activity type of an explicit intent.</summary>
        internal Type Component { get; }

        public Intent SetData(Android.Net.Uri data)
        {
            Data = data;
            return this;
        }

        public Intent AddFlags(ActivityFlags flags)
        {
            Flags |= flags;
            return this;
        }

        public Intent PutExtra(string name, bool value)
        {
            _extras[name] = value;
            return this;
        }

        public Intent PutExtra(string name, string value)
        {
            _extras[name] = value;
            return this;
        }

        public string GetStringExtra(string name) => _extras.TryGetValue(name, out var value) ? value as string : null;

        public bool GetBooleanExtra(string name, bool defaultValue) => _extras.TryGetValue(name, out var value) && value is bool b ? b : defaultValue;

        public void RemoveExtra(string name) => _extras.Remove(name);

        /// <summary>Takes the other intent's extras in place of this one's (PendingIntent's UpdateCurrent).</summary>
        internal void ReplaceExtras(Intent other)
        {
            _extras.Clear();
            foreach (var extra in other._extras)
            {
                _extras[extra.Key] = extra.Value;
            }
        }
    }

    [Flags]
    public enum ActivityFlags
    {
        ClearTop = 0x04000000,
        NewTask = 0x10000000,
    }
}

namespace Android.Content.PM
{
    /// <summary>The installed packages: no other app is installed on this phone.</summary>
    public class PackageManager
    {
        public Intent GetLaunchIntentForPackage(string packageName) => null;
    }
}
