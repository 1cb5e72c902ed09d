/*
 * Holds two pieces of the Android OAuth login. AndroidOauthLoginService starts OauthLoginActivity
 * from the current activity. ChromeCustomTabsBrowser opens the sign-in page in a Chrome Custom
 * Tab. InvokeAsync marks the activity's intent as logging in, subscribes a handler to
 * AuthCallbackActivity.Callbacks, launches the start URL and returns a task that the handler
 * completes with the redirect data. Cancelling removes the handler and completes the task as
 * UserCancel instead.
 */
using System;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.Net;
using Android.Support.CustomTabs;
using IdentityModel.OidcClient.Browser;
using Plugin.CurrentActivity;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Activities;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid.Services
{
    public class AndroidOauthLoginService: IAndroidOauthLoginService
    {
        public void LogIn()
        {
            Intent intent = new Intent(CrossCurrentActivity.Current.Activity, typeof(OauthLoginActivity));
            CrossCurrentActivity.Current.Activity.StartActivity(intent);
        }
    }

    public class ChromeCustomTabsBrowser : IBrowserExtra
    {
        private readonly Activity _context;
        private readonly CustomTabsActivityManager _manager;
        /// <summary>
        /// Kept in a field so that both the handler itself and CancelTask unsubscribe the same
        /// delegate instance.
        /// </summary>
        private Action<string> callback;
        /// <summary>
        /// Replaced on every InvokeAsync call, so each instance tracks only the most recent login.
        /// </summary>
        private TaskCompletionSource<BrowserResult> CompletionTask;

        public ChromeCustomTabsBrowser() : this(CrossCurrentActivity.Current.Activity) { }

        public ChromeCustomTabsBrowser(Activity context)
        {
            _context = context;
            _manager = new CustomTabsActivityManager(_context);
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options)
        {
            return InvokeAsync(options, new System.Threading.CancellationToken());
        }

        public Task<BrowserResult> InvokeAsync(BrowserOptions options, System.Threading.CancellationToken cancellationToken)
        {
            // These extras on the current activity's intent record login progress. Only the
            // callback sets the logged-in flag to true.
            _context.Intent.PutExtra("Android_IsUserLoggingIn", true);
            _context.Intent.PutExtra("Android_UserSuccessfullyLoggedIn", false);
            CompletionTask = new TaskCompletionSource<BrowserResult>();

            var customTabsIntent = new CustomTabsIntent.Builder(_manager.Session)
                .SetToolbarColor(AppConstants.Colors.Toolbar.ToArgb())
                .SetShowTitle(true)
                .SetStartAnimations(_context, Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight)
                .SetExitAnimations(_context, Android.Resource.Animation.SlideInLeft, Android.Resource.Animation.SlideOutRight)
                .EnableUrlBarHiding()
                .Build();

            callback = (data) =>
            {
                // Unsubscribes before completing, so a later callback cannot reach a task that is
                // already finished.
                AuthCallbackActivity.Callbacks -= callback;
                _context.Intent.PutExtra("Android_UserSuccessfullyLoggedIn", true);
                CompletionTask.SetResult(new BrowserResult { Response = data, ResultType = BrowserResultType.Success });
            };
            AuthCallbackActivity.Callbacks += callback;

            // The one-argument overload passes a default token, which equals None, so no
            // cancellation is registered.
            if (cancellationToken != System.Threading.CancellationToken.None)
            {
                cancellationToken.Register(
                    () => {
                        _context.Intent.PutExtra("Android_IsUserLoggingIn", false);
                        CancelTask();
                    });
            }
            customTabsIntent.LaunchUrl(_context, Android.Net.Uri.Parse(options.StartUrl));

            return CompletionTask.Task;
        }

        public void CancelTask()
        {
            try
            {
                AuthCallbackActivity.Callbacks -= callback;
                // SetResult throws if the task is already complete, for example when the callback
                // has already run or cancel fires twice. The empty catch ignores that case.
                CompletionTask.SetResult(new BrowserResult { ResultType = BrowserResultType.UserCancel });
            }
            catch
            {

            }
        }

    }
}
