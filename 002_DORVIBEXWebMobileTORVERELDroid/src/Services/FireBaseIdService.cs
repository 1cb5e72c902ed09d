/*
 * Declares an Android service that receives Firebase instance ID events, relying wholly on the
 * base class.
 */
using Android.App;
using Firebase.Iid;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    [Service]
    [IntentFilter(new[] { "com.google.firebase.INSTANCE_ID_EVENT" })]
    public class FireBaseIdService : FirebaseInstanceIdService
    {
    }
}
