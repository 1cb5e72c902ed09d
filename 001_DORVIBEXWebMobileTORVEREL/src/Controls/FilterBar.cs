/*
 * Search bar control with no members beyond those of SearchBar.
 */
using FFImageLoading.Svg.Forms;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Controls
{
    public class FilterBar : SearchBar
    {
        public FilterBar()
        {
        }
    }
}
