
/*
 * Holds a member verification status, with the integer code also exposed as an enum.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberVerificationAction
    {
        public int StatusCode { get; set; }
        public string MemberNumber { get; set; }
        /// <summary>
        /// Direct cast: any int converts, even one with no named enum member.
        /// </summary>
        public MemberVerificationEnum StatusCodeAsEnum => (MemberVerificationEnum)StatusCode;
        public string StatusName { get; set; }
        public string StatusDescription { get; set; }
        public string StatusMessage { get; set; }
        public string StatusDescription2 { get; set; }
    }
}
