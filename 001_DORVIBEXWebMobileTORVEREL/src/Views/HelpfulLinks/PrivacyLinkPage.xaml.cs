/*
 * Code-behind for a second Xamarin.Forms page whose content is also declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PrivacyLinkPage : ContentPage
    {
        public PrivacyLinkPage()
        {
            // Creates the page's XAML-declared elements; the page stays empty if this call is
            // removed.
            InitializeComponent();
        }
    }
}
