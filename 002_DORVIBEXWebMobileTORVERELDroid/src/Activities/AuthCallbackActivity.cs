using System;
using Android.App;
using Android.Content;
using Android.OS;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Activities
{
    /// <summary>
    /// Receives the sign-in redirect (torverel://callback, AppConstants.Identity.RedirectUri) from the
    /// browser and hands its URL to the waiting ChromeCustomTabsBrowser.
    /// </summary>
    [Activity(Label = "AuthCallbackActivity")]
    [IntentFilter(new[] { Intent.ActionView }, Categories = new[] { Intent.CategoryDefault, Intent.CategoryBrowsable }, DataScheme = "torverel", DataHost = "callback")]
    public class AuthCallbackActivity : Activity
    {
        /// <summary>
        /// Raised with the redirect URL.
        /// </summary>
        public static event Action<string> Callbacks;

        protected override void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            Callbacks?.Invoke(Intent.Data.ToString());

            Finish();
        }
    }
}
