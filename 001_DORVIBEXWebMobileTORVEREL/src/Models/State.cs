/*
 * A state code and name, read from the JSON keys "key" and "value".
 */
using Newtonsoft.Json;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class State
    {
        [JsonProperty("key")]
        public string StateCode { get; set; }
        [JsonProperty("value")]
        public string StateName { get; set; }
    }
}
