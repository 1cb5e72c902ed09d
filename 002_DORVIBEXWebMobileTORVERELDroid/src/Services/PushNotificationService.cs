/*
 * Android side of push notifications through Firebase. Initialize checks for Google Play Services,
 * creates the notification channel and reports through MessagingCenter whether push is allowed.
 * ShowNotification builds a notification on that channel, and tapping it reopens MainActivity with
 * an optional PageUrl extra. Initialize must succeed before ShowNotification, because manager is
 * set only in CreateNotificationChannel. Topic calls and the device token go straight to the
 * Firebase singletons.
 */
using Android.App;
using Android.Content;
using Android.Gms.Common;
using Android.Support.V4.App;
using Firebase.Iid;
using Firebase.Messaging;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class PushNotificationService : IPushNotificationService
    {
        private const string channelDescription = "The default channel for notifications.";
        private const int pendingIntentId = 0;
        private NotificationManager manager;
        /// <summary>
        /// Never changed, so every notification is posted under id -1 and replaces the one shown
        /// before it.
        /// </summary>
        private int messageId = -1;

        /// <summary>
        /// Used both as the data-payload key read by FireBaseNotificationsService and as the name
        /// of the intent extra.
        /// </summary>
        public static string PageUrl = "PageUrl";
        internal static readonly string CHANNEL_ID = "my_peltenix_notifications_channel";

        public void Initialize()
        {
            int resultCode = GoogleApiAvailability.Instance.IsGooglePlayServicesAvailable(Android.App.Application.Context);
            // When Play Services is missing and the error cannot be resolved by the user, no
            // message is sent at all.
            if (resultCode != ConnectionResult.Success)
            {
                if (GoogleApiAvailability.Instance.IsUserResolvableError(resultCode))
                {
                    // The message body is the string "False" or "True", from bool.ToString.
                    MessagingCenter.Send(false.ToString(), "AllowPushNotifications");
                }
            }
            else
            {
                CreateNotificationChannel();
                MessagingCenter.Send(true.ToString(), "AllowPushNotifications");
            }
        }

        public string GetDeviceId()
        {
            //remember that we can call FirebaseInstanceId.Instance.DeleteInstanceId(); to restart the DeviceToken.
            return FirebaseInstanceId.Instance.Token;
        }

        public bool PushNotificationsEnabled()
        {
            return NotificationManagerCompat.From(Android.App.Application.Context).AreNotificationsEnabled();
        }

        /// <summary>
        /// No await is made, so the returned task is already complete and does not wait for
        /// Firebase to confirm the subscription.
        /// </summary>
        public async Task SubscribeTopic(string topic)
        {
            FirebaseMessaging.Instance.SubscribeToTopic(topic);
        }

        public async Task UnSubscribeTopic(string topic)
        {
            FirebaseMessaging.Instance.UnsubscribeFromTopic(topic);
        }

        public async Task ShowNotification(string title, string message, string pageUrl = null)
        {
            Intent resultIntent = new Intent(Android.App.Application.Context, typeof(MainActivity));
            // ClearTop brings back an existing MainActivity and removes any activities above it,
            // rather than stacking a new copy.
            resultIntent.AddFlags(ActivityFlags.ClearTop);

            if (!string.IsNullOrEmpty(pageUrl))
                resultIntent.PutExtra(PageUrl, pageUrl);

            // OneShot lets the pending intent fire only once; UpdateCurrent puts this notification's page link
            // on a pending intent still left from an earlier, untapped one.
            PendingIntent pendingIntent = PendingIntent.GetActivity(Android.App.Application.Context, pendingIntentId, resultIntent, PendingIntentFlags.OneShot | PendingIntentFlags.UpdateCurrent);

            Notification notification = new NotificationCompat.Builder(Android.App.Application.Context, CHANNEL_ID)
                .SetContentIntent(pendingIntent)
                .SetContentTitle(title)
                .SetContentText(message)
                .SetSmallIcon(Resource.Mipmap.icon)
                .SetDefaults((int)NotificationDefaults.Lights)
                .Build();

            manager.Notify(messageId, notification);
        }

        /// <summary>
        /// Sets manager on every Android version, but creates a channel only where channels exist.
        /// </summary>
        void CreateNotificationChannel()
        {
            manager = (NotificationManager)Android.App.Application.Context.GetSystemService(Android.App.Application.NotificationService);

            // Notification channels exist only from Android 8.0 (API 26). On older versions the
            // channel id passed to the builder has no effect.
            if (Android.OS.Build.VERSION.SdkInt >= Android.OS.BuildVersionCodes.O)
            {
                NotificationChannel channel = new NotificationChannel(CHANNEL_ID, "PELTENIX Push Notifications", NotificationImportance.Default)
                {
                    Description = "Push notifications will appear in this channel."
                };
                manager.CreateNotificationChannel(channel);
            }
        }
    }
}
