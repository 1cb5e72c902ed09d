/*
 * Immunization record with paired id and name fields for WhoFor, WhoDidIt, RequestedBy and the
 * administering party, plus lot, series, dosage, product and timing details. RecordedDTTM is
 * nullable, and RecordedDTTMDisplayField turns it into display text.
 */
using System;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class Immunization
    {
        public long Id { get; set; }
        public long ItemId { get; set; }
        public string Name { get; set; }
        public string Lot { get; set; }
        public string Series { get; set; }
        public long WhoForId { get; set; }
        public string WhoFor { get; set; }
        public long WhoDidItId { get; set; }
        public string WhoDidIt { get; set; }
        public long RequestedById { get; set; }
        public string RequestedBy { get; set; }
        public long AdministeredById { get; set; }
        public string AdministreredBy { get; set; }
        public DateTime? DateToAdminister { get; set; }
        public string DateAdministered { get; set; }
        public string Status { get; set; }
        public DateTime? RecordedDTTM { get; set; }
        /// <summary>
        /// A null RecordedDTTM gives "Unknown". Otherwise the date is formatted with the current
        /// culture's short date pattern and the time of day is dropped, so two records from the
        /// same day show the same text.
        /// </summary>
        public string RecordedDTTMDisplayField
        {
            get
            {
                if (RecordedDTTM is null)
                {
                    return "Unknown";
                }
                else
                {
                    return RecordedDTTM?.ToShortDateString();
                }
                    
            }
        }
        public string Ndc { get; set; }
        public string Dosage { get; set; }
        public string Age { get; set; }
        public string Category { get; set; }
        public bool IsPediatric { get; set; }
        public string Manufacturer { get; set; }
    }
}
