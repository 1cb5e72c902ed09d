/*
 * Receives Firebase Cloud Messaging messages. It passes the notification title and body, plus an
 * optional page URL from the data payload, to the shared IPushNotificationService, which builds
 * the system notification.
 */
using Android.App;
using Firebase.Messaging;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.MESSAGING_EVENT" })]
    public class FireBaseNotificationsService : FirebaseMessagingService
    {
        public override async void OnMessageReceived(RemoteMessage message)
        {
            string title = message.GetNotification().Title;
            string messageText = message.GetNotification().Body;
            // Stays empty when the data payload has no PageUrl key, and ShowNotification then adds
            // no page extra.
            string pageUrl = string.Empty;

            if (message.Data.ContainsKey(PushNotificationService.PageUrl))
            {
                pageUrl = message.Data[PushNotificationService.PageUrl];
            }

            await DependencyService.Get<IPushNotificationService>().ShowNotification(title, messageText, pageUrl);
        }
    }
}
