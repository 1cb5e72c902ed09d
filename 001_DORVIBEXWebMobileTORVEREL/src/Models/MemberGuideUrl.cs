/*
 * Wraps a single URL string for a member guide link.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class MemberGuideUrl
    {
        public string Url { get; set; }
    }
}
