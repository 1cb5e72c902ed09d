/*
 * Member address record: subscriber id and suffix, address type, postal and contact fields, and
 * two flags, each with a matching message string.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberAddressInfo
    {
        public string SubscriberId { get; set; }
        public int MemberSuffix { get; set; }
        public string AddressType { get; set; }
        public string AddressLine1 { get; set; }
        public string AddressLine2 { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public string Zip { get; set; }
        public string Phone { get; set; }
        public string Fax { get; set; }
        public string Email { get; set; }
        public bool ChangeNotAllowed { get; set; }
        public bool AlreadyUpdated { get; set; }
        public string ChangeNotAllowedMessage { get; set; }
        public string AlreadyUpdatedMessage { get; set; }
    }
}
