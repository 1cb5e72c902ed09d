/*
 * Lists the kinds of helpful link. WebLink is 0, the default value.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public enum HelpfulLinkType
    {
        WebLink,
        PdfFile,
        MobilePage
    }
}
