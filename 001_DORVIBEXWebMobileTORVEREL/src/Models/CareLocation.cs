/*
 * Care location read from JSON, with values derived for a map. The JSON names "groupName" and
 * "specialty" fill Name and Specialty, and computed properties build a map Position and a pin
 * title from the stored fields.
 */
using System;
using Newtonsoft.Json;
using Xamarin.Forms.Maps;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class CareLocation
    {
        [JsonProperty("groupName")]
        public string Name { get; set; }
        public string Address { get; set; }
        [JsonProperty("specialty")]
        public string Specialty { get; set; }
        public string Phone { get; set; }
        public string City { get; set; }
        public string State { get; set; }
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Distance { get; set; }

        public string FormattedCityState => $"{City}, {State}";
        /// <summary>
        /// Joins four lines with the platform newline. City "Springfield" and State "IL" give the
        /// third line "Springfield, IL", and a null part leaves that line empty.
        /// </summary>
        public string PinTitle => Name + Environment.NewLine + Address + Environment.NewLine + FormattedCityState + Environment.NewLine + Specialty;
        public Position Position => new Position(Latitude, Longitude);
    }
}
