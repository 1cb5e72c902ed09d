/*
 * Sets up notifications, reports the device FCM id and the enabled state, and configures or reads
 * a device's notification settings.
 */
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;

namespace DORVIBEX.Web.Mobile.TORVEREL.Services
{
    public interface INotificationsService
    {
        void InitNotifications();

        string GetDeviceFCMId();
        bool NotificationsEnabled();

        /// <summary>
        /// allowNotifications is optional and defaults to true.
        /// </summary>
        Task ConfigureDevice(string deviceId, bool allowNotifications = true);

        Task<NotificationDevice> GetNotifcationsSettings(string deviceId);
    }
}
