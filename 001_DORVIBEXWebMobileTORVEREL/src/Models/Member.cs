/*
 * Holds one covered person for display, with derived labels and flags for showing the PCP and
 * ObGyn rows.
 */
using System;
using static System.DateTime;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Member
    {
        public string Name { get; set; }
        public bool IsSubscriber { get; set; }
        public string MemberNumber { get; set; }
        public DateTime EffectiveDate { get; set; }
        public string PlanType { get; set; }
        public string PCP { get; set; }
        public string ObGyn { get; set; }
        public string DisplayEffectiveDate { get; set; }
        public DateTime Dob { get; set; }
        public bool ShowPCP => !string.IsNullOrWhiteSpace(PCP);
        public bool ShowObGyn => !string.IsNullOrWhiteSpace(ObGyn);
        public string NameDisplay => IsSubscriber ? "Subscriber: " + Name : "Dependent: " + Name;
        public string EffectiveDateDisplay => $"{ EffectiveDate:d}";
        /// <summary>
        /// True for subscribers. A dependent counts only if born less than thirteen years before
        /// the local Now, so a dependent aged ten gives true and one aged twenty gives false.
        /// </summary>
        public bool IsUnderAgedDependent => IsSubscriber || Dob > Now.AddYears(-13);
    }
}
