using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.OS;
using IdentityModel.OidcClient.Browser;
using Plugin.CurrentActivity;
using DORVIBEX.Web.Mobile.TORVEREL.Droid.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using Xamarin.Forms.Platform.Android;

namespace DORVIBEX.Web.Mobile.TORVEREL.Droid
{
    /// <summary>
    /// The launcher activity: starts Forms and the app, registers the head's services, hands a tapped
    /// notification's page to the shared code and cancels a sign-in whose browser tab was left.
    /// </summary>
    [Activity(Label = "TORVEREL", MainLauncher = true, LaunchMode = LaunchMode.SingleTop)]
    public class MainActivity : FormsAppCompatActivity
    {
        private const string IsUserLoggingIn = "Android_IsUserLoggingIn";
        private const string UserSuccessfullyLoggedIn = "Android_UserSuccessfullyLoggedIn";

        /// <summary>
        /// Serves IBrowser and IBrowserExtra; it writes the sign-in state on this activity's Intent.
        /// </summary>
        private ChromeCustomTabsBrowser _browser;

        protected override void OnCreate(Bundle bundle)
        {
            TabLayoutResource = Resource.Layout.Tabbar;
            ToolbarResource = Resource.Layout.Toolbar;

            base.OnCreate(bundle);

            CrossCurrentActivity.Current.Init(this, bundle);
            Forms.Init(this, bundle);

            // The shared code gets these with DependencyService.Get; nothing else registers them.
            _browser = new ChromeCustomTabsBrowser(this);
            DependencyService.RegisterSingleton<IBrowser>(_browser);
            DependencyService.RegisterSingleton<IBrowserExtra>(_browser);
            DependencyService.RegisterSingleton<IPushNotificationService>(new PushNotificationService());
            DependencyService.RegisterSingleton<IOpenAppService>(new OpenAppService());
            DependencyService.RegisterSingleton<ICloseApplicaitonService>(new CloseApplicaitonService());
            DependencyService.RegisterSingleton<IFaceScanAuthService>(new FaceScanAuthService());
            DependencyService.RegisterSingleton<IAndroidOauthLoginService>(new AndroidOauthLoginService());

            LoadApplication(new App(new AndroidInitializer()));
            // Each start: NotificationsService listens for a tapped notification's page ("NavigateToPage") and the
            // push service makes its channel, which ShowNotification and the device-id query need.
            (Prism.PrismApplicationBase.Current.Container.Resolve(typeof(INotificationsService)) as INotificationsService).InitNotifications();

            SendPageUrl(Intent);
        }

        /// <summary>
        /// A tapped notification reaches the running activity here (ClearTop with SingleTop).
        /// </summary>
        protected override void OnNewIntent(Intent intent)
        {
            base.OnNewIntent(intent);

            SendPageUrl(intent);
        }

        /// <summary>
        /// Coming back while a sign-in is under way and not successful means the browser tab was
        /// closed without signing in: the waiting login is cancelled.
        /// </summary>
        protected override void OnResume()
        {
            base.OnResume();

            if (Intent.GetBooleanExtra(IsUserLoggingIn, false))
            {
                if (!Intent.GetBooleanExtra(UserSuccessfullyLoggedIn, false))
                {
                    _browser.CancelTask();
                }
                Intent.PutExtra(IsUserLoggingIn, false);
            }
        }

        /// <summary>
        /// Sends the page link of a notification's intent to NotificationsService, which navigates. Only a
        /// signed-in member is on the main (master-detail) page; before sign-in or after Log Out the app
        /// goes on as it is.
        /// </summary>
        private static void SendPageUrl(Intent intent)
        {
            var pageUrl = intent?.GetStringExtra(PushNotificationService.PageUrl);
            if (!string.IsNullOrEmpty(pageUrl) && Xamarin.Forms.Application.Current?.MainPage is MasterDetailPage)
            {
                MessagingCenter.Send(pageUrl, "NavigateToPage");
            }
        }
    }
}
