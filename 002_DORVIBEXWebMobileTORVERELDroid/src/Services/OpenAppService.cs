/*
 * Opens a known external app by name. It launches the app if it is installed; otherwise it opens
 * the app's Play Store page.
 */
using System;
using Android.App;
using Android.Content;
using Android.Net;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class OpenAppService : IOpenAppService
    {
        public void OpenExternalApp(string appName)
        {
            string packageName = string.Empty;
            string playStoreUrl = string.Empty;

            // "NOWCLINIC" is the only name that is mapped; any other name returns without doing
            // anything.
            if (appName == "NOWCLINIC")
            {
                packageName = "com.americanwell.android.member.synevan";
                playStoreUrl = "https://play.google.com/store/apps/details?id=com.americanwell.android.member.synevan&hl=en";
            }
            else
            {
                return;
            }

            // GetLaunchIntentForPackage returns null when the package is not installed or has no
            // launch activity, which leads to the store fallback below.
            var intent = Android.App.Application.Context.PackageManager.GetLaunchIntentForPackage(packageName);
            if (intent != null)
            {
                intent.AddFlags(ActivityFlags.NewTask);
                Forms.Context.StartActivity(intent);
                return;
            }

            intent = new Intent(Intent.ActionView);
            intent.AddFlags(ActivityFlags.NewTask);
            intent.SetData(Android.Net.Uri.Parse(playStoreUrl));
            Forms.Context.StartActivity(intent);
        }
    }
}
