using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Core
{
    /// <summary>
    /// The app's navigation page, registered as "NavigationPage"; App.xaml styles its bar colours.
    /// </summary>
    public class ShadowNavigationPage : NavigationPage
    {
        public ShadowNavigationPage()
        {
        }

        public ShadowNavigationPage(Page root)
            : base(root)
        {
        }
    }
}
