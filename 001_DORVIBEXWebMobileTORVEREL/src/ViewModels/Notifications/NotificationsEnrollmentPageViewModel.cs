/*
 * Drives the push-notification opt-in screen. The register command only asks the notification
 * service to start. The user's answer comes back later as an "AllowPushNotifications" message,
 * which is handled on the main thread. That handler sends the device id and the choice to the
 * service, records that registration happened, and navigates. The Initialize parameter
 * ReferrerPage decides whether to go back to the settings page or on to the home page. The skip
 * command follows the same split.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Microsoft.AppCenter.Analytics;
using Xamarin.Forms;
using Xamarin.Essentials;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Notifications
{
    public class NotificationsEnrollmentPageViewModel : ViewModelBase
    {
        private INavigationService _navigationService;
        private IAppSettingsService _appSettingsService;
        private INotificationsService _notificationsService;
        private IPageDialogService _dialogService;
        /// <summary>
        /// Read in Initialize. It is null when the caller passed no such parameter, which sends
        /// both paths to the home page.
        /// </summary>
        private string ReferrerPage { get; set; }

        public NotificationsEnrollmentPageViewModel(
            INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IAppSettingsService appSettingsService,
            INotificationsService notificationsService)
            : base(navigationService, dialogService, appStateService)
        {
            _navigationService = navigationService;
            _appSettingsService = appSettingsService;
            _notificationsService = notificationsService;
            _dialogService = dialogService;

            RegisterForNotificationsCommand = new DelegateCommand(RegisterForPushNotifications);
            SkipNotificationsRegisterationCommand = new DelegateCommand(SkipNotificationsRegisteration);
            // The message payload is a string, and it is handled on the main thread because it
            // updates IsBusy and navigates.
            MessagingCenter.Subscribe<string>(this, "AllowPushNotifications", allow =>
             {
                 Device.InvokeOnMainThreadAsync(() => OnPermission(allow));
             });
        }

        /// <summary>
        /// Set before the first await, so a repeated message that arrives while the save is still
        /// running returns at once. It is never reset, so each instance handles only one answer.
        /// </summary>
        private bool AlreadySaved { get; set; }

        public DelegateCommand RegisterForNotificationsCommand { get; }

        public DelegateCommand SkipNotificationsRegisterationCommand { get; }

        public override void Initialize(INavigationParameters parameters)
        {
            ReferrerPage = parameters.GetValue<string>("ReferrerPage");
        }

        private async void OnPermission(string allow)
        {
            if (AlreadySaved)
                return;

            AlreadySaved = true;
            try
            {
                IsBusy = true;
                // With no device id, the configure call is skipped, but the setting is still saved
                // and navigation still happens.
                var fcmid = _notificationsService.GetDeviceFCMId();
                if (!string.IsNullOrEmpty(fcmid))
                {
                    // String equality is ordinal here, so only the exact text "True" counts as
                    // consent.
                    await _notificationsService.ConfigureDevice(fcmid, allow == true.ToString());
                    Analytics.TrackEvent("Signed up to recieve notifications");
                }
                await _appSettingsService.SaveSettingAsync<bool>("IsPushNotificationsRegistered", true);
                if (ReferrerPage == "PushNotificationsSettingsPage")
                {
                    await _navigationService.GoBackAsync();
                }
                else
                {
                    await _navigationService.NavigateAsync("/MainPage/NavigationPage/HomePage");
                }
            }
            catch (System.Exception ex)
            {
                // On any failure the app goes to the home page, even when the user came from the
                // settings page.
                await HandleExceptionAsync(ex);
                await _navigationService.NavigateAsync("/MainPage/NavigationPage/HomePage");
            }
            finally {
                IsBusy = false;
            }
               
        }

        private async void RegisterForPushNotifications()
        {
            // Only starts the platform prompt; the user's answer arrives through the message
            // subscription set up in the constructor.
            _notificationsService.InitNotifications();
        }


        private async void SkipNotificationsRegisteration()
        {
            Analytics.TrackEvent("Skipped to recieve notifications");
            // Coming from the settings page, skipping just goes back and leaves the saved setting
            // untouched. From anywhere else, the setting is saved as true before going home.
            if (ReferrerPage == "PushNotificationsSettingsPage")
            {
                await _navigationService.GoBackAsync();
            }
            else
            {
                await _appSettingsService.SaveSettingAsync<bool>("IsPushNotificationsRegistered", true);
                await _navigationService.NavigateAsync("/MainPage/NavigationPage/HomePage");
            }
        }
    }
}
