/*
 * Member number paired with an opt-in choice for health record authorization.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class HealthRecordAuthorization
    {
        public bool OptIn { get; set; }
        public string MemberNumber { get; set; }
    }
}
