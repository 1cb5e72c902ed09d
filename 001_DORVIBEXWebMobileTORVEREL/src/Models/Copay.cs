/*
 * Copay table for one servicing group: names, an ordering value, and rows giving copay text per
 * provider kind. The constructor starts Copays empty so rows can be added at once, and HasPpo and
 * HasNonPlan are false for null, empty or whitespace text.
 */
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Copay
    {
        public Copay()
        {
            Copays = new List<CopayItem>();
        }
        public string ServicingGroup { get; set; }
        public string ServicingGroupCode { get; set; }
        public double Order { get; set; }
        public List<CopayItem> Copays { get; set; }
    }
    public class CopayItem
    {
        public string Name { get; set; }
        public string HmoPlanProvider { get; set; }
        public string PpoPlanProvider { get; set; }
        public string NonPlanProvider { get; set; }
        public bool HasPpo => !string.IsNullOrWhiteSpace(PpoPlanProvider);
        public bool HasNonPlan => !string.IsNullOrWhiteSpace(NonPlanProvider);
    }
}
