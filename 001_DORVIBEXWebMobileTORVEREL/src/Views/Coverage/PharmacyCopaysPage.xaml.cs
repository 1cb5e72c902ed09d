/*
 * Code-behind for a Xamarin.Forms page; its constructor builds the layout declared in XAML.
 */
using Xamarin.Forms;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Coverage;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage
{
    public partial class PharmacyCopaysPage : ContentPage
    {
        public PharmacyCopaysPage()
        {
            // Must run before any named XAML element is used, since it creates them.
            InitializeComponent();
        }
    }
}
