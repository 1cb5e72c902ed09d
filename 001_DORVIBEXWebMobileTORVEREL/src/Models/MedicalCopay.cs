/*
 * Copay group that adds three tier deductibles as whole-number values.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MedicalCopay : Copay
    {
        public long Tier1Deductible { get; set; }
        public long Tier2Deductible { get; set; }
        public long Tier3Deductible { get; set; }
    }
}
