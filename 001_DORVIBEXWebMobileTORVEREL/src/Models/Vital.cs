using System;
using System.Collections.Generic;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// One vitals reading as the health record service sends it: a date and the values taken then.
    /// Items must be non-null, since HealthRecordService.Convert walks it.
    /// </summary>
    public class Vital
    {
        public DateTime DatePerformed { get; set; }
        public List<VitalItem> Items { get; set; }
    }

    /// <summary>
    /// One measured value of a reading, e.g. "Pulse" and "72".
    /// </summary>
    public class VitalItem
    {
        public long Id { get; set; }
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
