/*
 * A search radius in miles with its display label.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.Models
{
    public class SearchRadiusOption
    {
        public int Miles { get; set; }
        public string DisplayName { get; set; }
    }
}
