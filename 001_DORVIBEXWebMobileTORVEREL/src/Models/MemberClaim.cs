/*
 * Summary of one member claim: type, id, member names and number, status, total charges, member
 * responsibility, provider, and start date. The start date is also exposed as a short date string
 * in the current culture.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberClaim
    {
        public string ClaimType { get; set; }
        public string ClaimId { get; set; }
        public string MemberFirstname { get; set; }
        public string MemberLastName { get; set; }
        public string MemberFullName { get; set; }
        public string MemberNumber { get; set; }
        public string ClaimStatus { get; set; }
        public decimal ClaimTotalCharges { get; set; }
        public decimal MemberResponsibility { get; set; }
        public string ProviderName { get; set; }
        public DateTime ClaimStartDate { get; set; }
        public string ClaimStartDateDisplayField => ClaimStartDate.ToShortDateString();
    }
}
