// Stand-in for Google Play services and Firebase (Xamarin.GooglePlayServices.Base, Xamarin.Firebase.Iid,
// Xamarin.Firebase.Messaging): Play services are present; the instance-id token is made once per install and
// kept in Phone.DataDirectory; topic subscriptions are recorded; messages arrive through Phone.DeliverPush.
using System;
using System.Collections.Generic;
using System.IO;
using Android.App;
using Android.Content;

namespace Android.Gms.Common
{
    public static class ConnectionResult
    {
        public const int Success = 0;
    }

    public class GoogleApiAvailability
    {
        public static GoogleApiAvailability Instance { get; } = new GoogleApiAvailability();

        public int IsGooglePlayServicesAvailable(Context context) => ConnectionResult.Success;

        public bool IsUserResolvableError(int errorCode) => false;
    }
}

namespace Firebase.Iid
{
    /// <summary>The app install's Firebase identity.</summary>
    public class FirebaseInstanceId
    {
        public static FirebaseInstanceId Instance { get; } = new FirebaseInstanceId();

        /// <summary>The registration token: made on first use and kept for the install.</summary>
        public string Token
        {
            get
            {
                var path = Path.Combine(Phone.DataDirectory, "firebase_token");
                if (!File.Exists(path))
                {
                    File.WriteAllText(path, Guid.NewGuid().ToString("N") + ":" + Guid.NewGuid().ToString("N"));
                }
                return File.ReadAllText(path);
            }
        }
    }

    /// <summary>Base of the service that receives token refreshes.</summary>
    public class FirebaseInstanceIdService : Service
    {
    }
}

namespace Firebase.Messaging
{
    /// <summary>Topic subscriptions of the install.</summary>
    public class FirebaseMessaging
    {
        private readonly HashSet<string> _topics = new HashSet<string>();

        public static FirebaseMessaging Instance { get; } = new FirebaseMessaging();

        /// <summary>The topics subscribed to.</summary>
        public IReadOnlyCollection<string> Topics => _topics;

        public void SubscribeToTopic(string topic) => _topics.Add(topic);

        public void UnsubscribeFromTopic(string topic) => _topics.Remove(topic);
    }

    /// <summary>Base of the service that receives messages.</summary>
    public class FirebaseMessagingService : Service
    {
        public virtual void OnMessageReceived(RemoteMessage message)
        {
        }
    }

    /// <summary>A received message: its notification part and its data.</summary>
    public class RemoteMessage
    {
        private readonly Notification _notification;

        internal RemoteMessage(Notification notification, IDictionary<string, string> data)
        {
            _notification = notification;
            Data = data;
        }

        public IDictionary<string, string> Data { get; }

        public Notification GetNotification() => _notification;

        public class Notification
        {
            internal Notification(string title, string body)
            {
                Title = title;
                Body = body;
            }

            public string Title { get; }
            public string Body { get; }
        }
    }
}
