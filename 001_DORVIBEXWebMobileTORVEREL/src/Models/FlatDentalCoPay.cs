/*
 * Dental copay groups in a list that starts empty, plus three flags this class never sets.
 */
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class FlatDentalCoPay
    {
        public List<Copay> CoPayFlatDentals { get; set; } = new List<Copay>();
        public bool HasHmoCopays { get; set; }
        public bool HasPpoCopays { get; set; }
        public bool HasOopCopays { get; set; }
    }
}
