/*
 * Groups the data for a member summary: benefit products, deductible and accumulator progress
 * split into medical and dental lists, and the member list. The computed members turn raw amounts
 * into a 0-to-1 progress value and into visibility flags.
 */
using System.Collections.Generic;
using System.Linq;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberSummary
    {
        public bool IsMedicaid { get; set; }
        public BenefitSummary BenefitSummary { get; set; }
        public DeductiblesAccumulators DeductiblesAccumulators { get; set; }
        public IList<Member> Members { get; set; }
    }
    

    public class BenefitProduct
    {
        public string Name { get; set; }
        public string Copay { get; set; }
        public string CopayDecription { get; set; }
        public string ProductId { get; set; }
    }

    public class BenefitSummary
    {
        public IList<BenefitProduct> Products { get; set; }
    }

    public class MemberDeductible
    {
        public double Max { get; set; }
        public double Paid { get; set; }
        /// <summary>
        /// Clamps the result to 0..1. Max 500 with Paid 125 gives 0.25. A Max of 0, or Paid at or
        /// over Max, gives 1. A negative Paid gives 0.
        /// </summary>
        public double Progress => (Max <= 0 || Max <= Paid)? 1 : Paid < 0 ? 0 : Paid / Max;
        public string AmountLabel { get; set; }
    }

    public class MemberAccumlators
    {
        public string Label { get; set; }
        public string Type { get; set; }
        public MemberDeductible Member { get; set; }
        public MemberDeductible Family { get; set; }
        public string UnitType { get; set; }
        /// <summary>
        /// A null Member or Family makes the matching flag false.
        /// </summary>
        public bool ShowMember => Member != null;
        public bool ShowFamily => Family != null;
    }

    public class DeductiblesAccumulators
    {
        public int CurrentYear { get; set; }
        public IList<MemberAccumlators> Medical { get; set; }
        public IList<MemberAccumlators> Dental { get; set; }
        /// <summary>
        /// Medical and Dental must be non-null before these flags are read, since Any throws on
        /// null.
        /// </summary>
        public bool ShowMedicalAccumulators => Medical.Any();
        public bool ShowDentalAccumulators => Dental.Any();
        public bool ShowAccumulators => ShowMedicalAccumulators || ShowDentalAccumulators;
    }
}
