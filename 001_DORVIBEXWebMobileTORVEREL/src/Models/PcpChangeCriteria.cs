/*
 * Carries the fields of a PCP change request: member identity, current and new provider, effective
 * date, reason, and contact email.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class PcpChangeCriteria
    {
        public string MemberLastName { get; set; }
        public string MemberFirstName { get; set; }
        public string MemberNumber { get; set; }
        public string GroupId { get; set; }
        public string CurrentProviderName { get; set; }
        public string NewProviderName { get; set; }
        public string BookCode { get; set; }
        public string NewProviderId { get; set; }
        public string MemberPCPType { get; set; }
        /// <summary>
        /// The effective date is a string, so its format is whatever the caller sets.
        /// </summary>
        public string EffectiveDateTime { get; set; }
        public string ReasonForChange { get; set; }
        public string EmailAddress { get; set; }
    }
}
