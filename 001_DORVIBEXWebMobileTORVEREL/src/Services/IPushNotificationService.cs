/*
 * Initializes push notifications, reports the device id and the enabled state, manages topic
 * subscriptions and shows notifications. pageUrl is optional and defaults to null.
 */
using System.Threading.Tasks;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface IPushNotificationService
    {
        void Initialize();

        string GetDeviceId();

        bool PushNotificationsEnabled();

        Task SubscribeTopic(string topic);

        Task UnSubscribeTopic(string topic);

        Task ShowNotification(string title, string message, string pageUrl = null);
    }
}
