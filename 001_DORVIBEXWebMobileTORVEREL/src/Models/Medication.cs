/*
 * Medication entry whose JSON name "medication" fills Name; the prescribed date is also exposed as
 * a short date string.
 */
using System;
using Newtonsoft.Json;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Medication
    {
        [JsonProperty("medication")]
        public string Name { get; set; }
        public string Quantity { get; set; }
        public DateTime PharmacySentDttm { get; set; }
        public DateTime DatePrescribed { get; set; }
        public string DatePrescribedDisplayField => DatePrescribed.ToShortDateString();
    }
}
