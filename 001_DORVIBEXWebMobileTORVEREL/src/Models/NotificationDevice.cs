/*
 * Records one device's push notification registration and whether it should receive notifications.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class NotificationDevice
    {
        public string Id { get; set; }
        public string SynevanId { get; set; }
        public string DeviceType { get; set; }
        public bool ReceiveNotifications { get; set; }
    }
}
