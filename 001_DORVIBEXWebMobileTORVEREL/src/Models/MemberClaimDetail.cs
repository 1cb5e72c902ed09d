/*
 * Carries one claim record: money fields as decimal, dates kept as preformatted strings, and
 * nested line items and message codes. Only DateRange is computed; every other member is a plain
 * settable value.
 */
using System.Collections.Generic;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberClaimDetail
    {
        public string ClaimId { get; set; }

        public int MemberCheck { get; set; }

        /// <summary>
        /// Amount fields are decimal, so currency values keep exact cents with no binary rounding.
        /// </summary>
        public decimal PaidAmount { get; set; }

        public string ProviderAccountNumber { get; set; }

        public string ClaimType { get; set; }

        public string ClaimTypeDescription { get; set; }

        /// <summary>
        /// Dates in this class are strings, so any formatting comes from whoever sets them, and no
        /// parsing or ordering happens here.
        /// </summary>
        public string ClaimStartDate { get; set; }

        public string ClaimEndDate { get; set; }

        public decimal ClaimTotalCharges { get; set; }

        public decimal ClaimTotalPayable { get; set; }

        public string ClaimRecordDate { get; set; }

        public string ClaimProcessedDate { get; set; }

        public string ClaimStatus { get; set; }

        public string EOBReason { get; set; }

        public string ClaimPaidDate { get; set; }

        public string CheckNo { get; set; }

        public string CheckDate { get; set; }

        public string CheckCashedDate { get; set; }

        public string SubscriberId { get; set; }

        public string MemberNumber { get; set; }

        public string MemberFirstName { get; set; }

        public string MemberLastName { get; set; }

        public string MemberFullName { get; set; }

        public string ProviderId { get; set; }

        public string ProviderName { get; set; }

        public string PayeeEntity { get; set; }

        public string PCPProviderId { get; set; }

        public decimal MemberResponsibility { get; set; }

        public string CapitationIndicator { get; set; }

        /// <summary>
        /// Neither list is initialised here, so each stays null until assigned.
        /// </summary>
        public List<ClaimDetail> ClaimDetails { get; set; }

        public List<ClaimMessageCode> ClaimMessageCodes { get; set; }

        public string EOBLineOfBusinessId { get; set; }

        public string EOBDate { get; set; }

        public int EOBAccumYear { get; set; }

        public decimal EOBFamilyLimit { get; set; }

        public decimal EOBMemberLimit { get; set; }

        public decimal EOBMemberDeductible { get; set; }

        public decimal EOBDeductibleTier2 { get; set; }

        public decimal EOBDeductibleTier3 { get; set; }

        public string EOBReport { get; set; }

        public string EOBCheck { get; set; }

        public string EOBEmailSent { get; set; }

        public string EOBLineOfBusinessGroup { get; set; }

        public string EOBProdGroup { get; set; }


        /// <summary>
        /// Joins the two dates with " - " only when both are non-empty, so start "S" and end "E"
        /// give "S - E". If either is null or empty, the result is an empty string, never half a
        /// range.
        /// </summary>
        public string DateRange
        {
            get
            {
                if (!string.IsNullOrEmpty(ClaimStartDate) && !string.IsNullOrEmpty(ClaimEndDate))
                {
                    return ClaimStartDate + " - " + ClaimEndDate;
                }
                return string.Empty;
            }
        }
    }
}
