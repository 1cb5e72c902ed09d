/*
 * Links a member number to a Synevan UID and user name.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class SynevanAccount
    {
        public string MemberNumber { get; set; }
        public string SynevanUid { get; set; }
        public string SynevanUserName { get; set; }
    }
}
