using Newtonsoft.Json;
using DORVIBEX.Web.Mobile.TORVEREL.Converters;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    /// <summary>
    /// Criteria for linking a member to an Synevan ID; only the member number has its JSON name and
    /// conversion fixed here.
    /// </summary>
    public class AssociateSynevanIdCriteria
    {
        /// <summary>
        /// Sent under the JSON name "registerUsername" and passed through the member number
        /// converter.
        /// </summary>
        [JsonProperty("registerUsername")]
        [JsonConverter(typeof(JsonMemberNumberConverter))]
        public string MemberNumber { get; set; }
        public string LastName { get; set; }
        public string FirstName { get; set; }
        public string DateOfBirth { get; set; }
        public string SynevanId { get; set; }
        public string SynevanUsername { get; set; }
        public string SynevanEmail { get; set; }
        public string SynevanPhone { get; set; }
    }
}
