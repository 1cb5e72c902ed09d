/*
 * Holds copay text for one product across the generic, brand, non-preferred and specialty tiers,
 * plus a description.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class PharmacyCopay
    {
        public string ProductId { get; set; }
        public string Generic { get; set; }
        public string Brand { get; set; }
        public string NonPrefered { get; set; }
        public string Speciality { get; set; }
        public string Description { get; set; }
    }
}
