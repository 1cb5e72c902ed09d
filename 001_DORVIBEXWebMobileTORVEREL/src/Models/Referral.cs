/*
 * Summarizes one referral for a list, with the submission date also given as short-date text in
 * the current culture.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Referral
    {
        public string ReferralId { get; set; }
        public string PatientName { get; set; }
        public string CategoryName { get; set; }
        public DateTime ReferralSubmissionDate { get; set; }
        public string StatusName { get; set; }
        public string ProviderRequestorName { get; set; }
        public string ServicingProviderName { get; set; }
        public string ReferralSubmissionDateDisplay => ReferralSubmissionDate.ToShortDateString();
    }
}
