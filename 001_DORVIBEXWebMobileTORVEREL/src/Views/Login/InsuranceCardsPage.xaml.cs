/*
 * Content page that loads its XAML layout and hides the navigation back button.
 */
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class InsuranceCardsPage : ContentPage
    {
        public InsuranceCardsPage()
        {
            InitializeComponent();
            // Takes effect only when this page is hosted inside a NavigationPage.
            NavigationPage.SetHasBackButton(this, false);
        }
    }
}
