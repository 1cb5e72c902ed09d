/*
 * Link holding a link type, a display name and a source string.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class HelpfulLink
    {
        public HelpfulLinkType HelpfulLinkType { get; set; }
        public string DisplayName { get; set; }
        public string Source { get; set; }
    }
}
