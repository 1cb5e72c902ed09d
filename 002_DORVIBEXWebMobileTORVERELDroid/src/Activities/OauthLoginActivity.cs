/*
 * Runs the OAuth login inside its own Android activity. The constructor takes IUserService from
 * the Prism container, and OnCreate awaits the service's login call and then finishes the
 * activity. OnResume closes the activity on any resume after the first one, so coming back to it
 * closes it even if the login call has not returned yet.
 */
using Android.App;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using Prism;
using Prism.Ioc;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Activities
{
    [Activity(Label = "OauthLoginActivity")]
    public class OauthLoginActivity : Activity
    {
        IUserService _userService;
        Prism.Navigation.INavigationService _navigationService;

        public OauthLoginActivity()
        {
            _userService = Prism.PrismApplicationBase.Current.Container.Resolve(typeof(IUserService)) as IUserService;
        }

        private bool hasResumedBefore;

        protected override async void OnCreate(Bundle savedInstanceState)
        {
            base.OnCreate(savedInstanceState);

            await _userService.LoginFromActivityAsync(true);

            Finish();
        }

        protected override async void OnResume()
        {
            base.OnResume();

            // The first OnResume follows OnCreate directly, so this flag separates that call from
            // a later return to the activity.
            if (hasResumedBefore)
            {
                Finish();
            }

            hasResumedBefore = true;
        }
    }
}
