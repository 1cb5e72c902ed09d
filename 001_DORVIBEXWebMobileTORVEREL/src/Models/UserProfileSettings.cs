/*
 * Holds profile contact settings, plus a form wrapper that validates phone and email through
 * ValidationService.
 */
using Newtonsoft.Json;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class UserProfileSettings
    {
        public string SynevanUserId { get; set; }
        public string SynevanUID { get; set; }
        /// <summary>
        /// Binds to the JSON key USUS_SYNEVAN_EMAIL_ADDRESS instead of the property name.
        /// </summary>
        [JsonProperty(PropertyName = "USUS_SYNEVAN_EMAIL_ADDRESS")]
        public string SynevanEmail { get; set; }
        public string AysUserId { get; set; }
        public string Name { get; set; }
        public string AysEmail { get; set; }
        public string Phone { get; set; }
    }

    public class UserProfileSettingsForm
    {
        /// <summary>
        /// Creating both FormProperty objects up front lets IsValid read them without null checks.
        /// </summary>
        public UserProfileSettingsForm()
        {
            Phone = new FormProperty<string>();
            AysEmail = new FormProperty<string>();
        }

        public FormProperty<string> Phone { get; set; }
        public FormProperty<string> AysEmail { get; set; }

        /// <summary>
        /// Both checks run and set IsInvalid before the results are combined, so each field shows
        /// its own error even when the other one also fails.
        /// </summary>
        public bool IsValid()
        {
            Phone.IsInvalid = !ValidationService.IsValidPhone(Phone.Value);
            AysEmail.IsInvalid = !ValidationService.IsValidEmail(AysEmail.Value);
            return !Phone.IsInvalid && !AysEmail.IsInvalid;
        }
    }
}
