// Stand-in for Android's notifications (Mono.Android Android.App and the support library's
// Android.Support.V4.App): NotificationManager shows a notification as a line of Phone.Output and keeps it,
// so the host can tap it (Phone.TapNotification fires its PendingIntent).
using Android.Content;

namespace Android.App
{
    public enum NotificationImportance
    {
        Default = 3,
    }

    public enum NotificationDefaults
    {
        Lights = 4,
    }

    [System.Flags]
    public enum PendingIntentFlags
    {
        OneShot = 0x40000000,
        UpdateCurrent = 0x08000000,
    }

    /// <summary>A posted notification: its texts and what a tap starts.</summary>
    public class Notification
    {
        public string ChannelId { get; internal set; }
        public string Title { get; internal set; }
        public string Text { get; internal set; }
        public int SmallIcon { get; internal set; }
        public PendingIntent ContentIntent { get; internal set; }
    }

    /// <summary>A notification channel (Android 8 and later).</summary>
    public class NotificationChannel
    {
        public NotificationChannel(string id, string name, NotificationImportance importance)
        {
            Id = id;
            Name = name;
        }

        public string Id { get; }
        public string Name { get; }
        public string Description { get; set; }
    }

    /// <summary>The notification shade.</summary>
    public class NotificationManager
    {
        private readonly System.Collections.Generic.Dictionary<string, NotificationChannel> _channels = new System.Collections.Generic.Dictionary<string, NotificationChannel>();

        public void CreateNotificationChannel(NotificationChannel channel) => _channels[channel.Id] = channel;

        /// <summary>Shows the notification (one with the same id replaces the previous one).</summary>
        public void Notify(int id, Notification notification) => Phone.Show(notification);
    }

    /// <summary>
    /// An intent the system fires later on the app's behalf (a notification tap). As on Android, asking again
    /// with the same request code, flags and an intent that differs only in its extras gives back the pending
    /// intent made first, with its first extras unless UpdateCurrent is set; a one-shot one is gone once sent.
    /// </summary>
    public class PendingIntent
    {
        private static readonly System.Collections.Generic.List<PendingIntent> _live = new System.Collections.Generic.List<PendingIntent>();
        private readonly int _requestCode;
        private readonly Intent _intent;
        private readonly bool _oneShot;
        private bool _used;

        private PendingIntent(int requestCode, Intent intent, bool oneShot)
        {
            _requestCode = requestCode;
            _intent = intent;
            _oneShot = oneShot;
        }

        public static PendingIntent GetActivity(Context context, int requestCode, Intent intent, PendingIntentFlags flags)
        {
            var oneShot = (flags & PendingIntentFlags.OneShot) != 0;
            var existing = _live.Find(p => p._requestCode == requestCode && p._oneShot == oneShot && p._intent.Component == intent.Component
                && p._intent.Action == intent.Action && p._intent.Data?.ToString() == intent.Data?.ToString());
            if (existing == null)
            {
                existing = new PendingIntent(requestCode, intent, oneShot);
                _live.Add(existing);
            }
            else if ((flags & PendingIntentFlags.UpdateCurrent) != 0)
            {
                existing._intent.ReplaceExtras(intent);
            }
            return existing;
        }

        /// <summary>Starts the intent's activity; false when a one-shot intent was already used.</summary>
        internal bool Send()
        {
            if (_oneShot && _used)
            {
                return false;
            }
            _used = true;
            if (_oneShot)
            {
                _live.Remove(this);
            }
            Phone.StartActivity(_intent);
            return true;
        }
    }
}

namespace Android.Support.V4.App
{
    using Android.App;

    public static class NotificationCompat
    {
        /// <summary>Builds a Notification.</summary>
        public class Builder
        {
            private readonly Notification _notification = new Notification();

            public Builder(Context context, string channelId)
            {
                _notification.ChannelId = channelId;
            }

            public Builder SetContentIntent(PendingIntent intent)
            {
                _notification.ContentIntent = intent;
                return this;
            }

            public Builder SetContentTitle(string title)
            {
                _notification.Title = title;
                return this;
            }

            public Builder SetContentText(string text)
            {
                _notification.Text = text;
                return this;
            }

            public Builder SetSmallIcon(int icon)
            {
                _notification.SmallIcon = icon;
                return this;
            }

            public Builder SetDefaults(int defaults) => this;

            public Notification Build() => _notification;
        }
    }

    /// <summary>Notification settings of the app: the user allows notifications.</summary>
    public class NotificationManagerCompat
    {
        public static NotificationManagerCompat From(Context context) => new NotificationManagerCompat();

        public bool AreNotificationsEnabled() => true;
    }
}
