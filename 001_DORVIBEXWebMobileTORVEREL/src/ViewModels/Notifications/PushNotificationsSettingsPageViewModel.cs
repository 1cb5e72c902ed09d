/*
 * Shows and edits this device's push-notification settings. On Initialize it looks up the device's
 * id and, if there is one, fetches the stored settings, which the view binds through DeviceInfo.
 * When nothing is found, IsNotRegistered lets the view offer enrollment, which opens the
 * enrollment page tagged with this page as referrer. Saving sends the bound ReceiveNotifications
 * flag back for the same id and returns.
 */
using System;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Microsoft.AppCenter.Analytics;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Notifications
{
    public class PushNotificationsSettingsPageViewModel : ViewModelBase
    {
        private INotificationsService _notificationsService;
        /// <summary>
        /// Derived after each load: true when the device has no id or the service returned null.
        /// </summary>
        private bool _isNotRegistered;
        private NotificationDevice _deviceInfo;

        public bool IsNotRegistered
        {
            get => _isNotRegistered;
            set => SetProperty(ref _isNotRegistered, value);
        }
        public NotificationDevice DeviceInfo
        {
            get => _deviceInfo;
            set => SetProperty(ref _deviceInfo, value);
        }

        public DelegateCommand EnrollDeviceNotificationCommand { get; }

        public DelegateCommand SavePushNotificationsSettingsCommand { get; }


        public PushNotificationsSettingsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, INotificationsService notificationsService)
                : base(navigationService, dialogService, appStateService)
        {
            Title = "Push Notifications Settings";
            _notificationsService = notificationsService;

            EnrollDeviceNotificationCommand = new DelegateCommand(GoToEnrollmentPage);
            SavePushNotificationsSettingsCommand = new DelegateCommand(SavePushNotificationsSettings);
        }

        public override void Initialize(INavigationParameters parameters)
        {
            GetPushNotificationsSettings();
        }

        /// <summary>
        /// The ReferrerPage parameter makes the enrollment page go back here after completing,
        /// instead of going to the home page.
        /// </summary>
        private async void GoToEnrollmentPage()
        {
            var navParam = new NavigationParameters(){
                { "ReferrerPage", "PushNotificationsSettingsPage" }
            };

            Navigate("NotificationsEnrollmentPage", navParam);
        }

        private async void GetPushNotificationsSettings() {
            try
            {
                IsBusy = true;

                var fcmid = _notificationsService.GetDeviceFCMId();
                // With an empty id, DeviceInfo keeps its previous value, which is null on first
                // load, so the page reports the device as not registered.
                if (!string.IsNullOrEmpty(fcmid))
                {

                    DeviceInfo = await _notificationsService.GetNotifcationsSettings(fcmid);
                }

                IsNotRegistered = DeviceInfo == null;
            }
            catch (Exception e){
                await HandleExceptionAsync(e);
                // A failed load leaves the page instead of showing empty settings.
                NavigationService.GoBackAsync();
            }
            finally {
                IsBusy = false;
            }

        }

        private async void SavePushNotificationsSettings() {
            try
            {
                IsBusy = true;
                // DeviceInfo must be non-null here. A save attempted without loaded settings
                // throws inside the try and goes to HandleExceptionAsync.
                await _notificationsService.ConfigureDevice(DeviceInfo.Id, DeviceInfo.ReceiveNotifications);
                NavigationService.GoBackAsync();
            }
            catch (Exception e)
            {
                await HandleExceptionAsync(e);
            }
            finally {
                IsBusy = false;
            }

        }

    }
}
