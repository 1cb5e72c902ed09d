using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// One flattened vitals row: a reading's value with its parent's date, grouped by the display
    /// date on the vitals page.
    /// </summary>
    public class VitalModel
    {
        public DateTime DatePerformed { get; set; }
        public long Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }

        /// <summary>
        /// Short date in the current culture; the group key of the vitals list.
        /// </summary>
        public string DatePerformedDisplayField => DatePerformed.ToShortDateString();
    }
}
