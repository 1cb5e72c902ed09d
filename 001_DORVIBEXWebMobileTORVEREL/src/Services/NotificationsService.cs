/*
 * Connects the app to push notifications. Platform calls go through the IPushNotificationService
 * found by DependencyService, and device settings are sent to or read from the backend over
 * ExtendedHttpClient. The constructor also listens for NavigateToPage messages that carry a page
 * URL and navigates there with Prism on the main thread, so a message sent from a background
 * thread can still navigate.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public class NotificationsService : INotificationsService
    {
        private ExtendedHttpClient _httpService;
        private IAppStateService _appStateService;
        public NotificationsService(ExtendedHttpClient httpService, IAppStateService appStateService,
            IPageDialogService dialogService,
            INavigationService navigationService)
        {
            _httpService = httpService;
            _appStateService = appStateService;

            MessagingCenter.Subscribe<string>(this, "NavigateToPage", (pageUrl) =>
            {
                Device.InvokeOnMainThreadAsync(() =>
                {
                    return navigationService.NavigateAsync(pageUrl);
                });
            });
        }

        public void InitNotifications()
        {
            DependencyService.Get<IPushNotificationService>().Initialize();
        }

        public string GetDeviceFCMId()
        {
            return DependencyService.Get<IPushNotificationService>().GetDeviceId();
        }

        public bool NotificationsEnabled()
        {
            return DependencyService.Get<IPushNotificationService>().PushNotificationsEnabled();
        }

        public async Task ConfigureDevice(string deviceId, bool allowNotifications = true)
        {
            // This needs a logged-in user, because the Synevan user ID comes from
            // LoggedInUserInfo. DeviceType is the Xamarin.Essentials platform name, such as
            // Android or iOS.
            var deviceModel = new NotificationDevice
            {
                Id = deviceId,
                SynevanId = this._appStateService.LoggedInUserInfo.SynevanUserID,
                DeviceType = DeviceInfo.Platform.ToString(),
                ReceiveNotifications = allowNotifications
            };

            await _httpService.PostAsync<NotificationDevice>("TORVERELMobile/api/v1/pushnotifications/configure-device", deviceModel);
        }

        public async Task<NotificationDevice> GetNotifcationsSettings(string deviceId)
        {
            // The device ID forms the last path segment of the request URL.
            return await _httpService.GetAsync<NotificationDevice>($"TORVERELMobile/api/v1/pushnotifications/device-info/{deviceId}");
        }
    }
}
