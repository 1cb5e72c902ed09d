/*
 * Builds its layout from XAML and clears the copay list's selection whenever the page appears.
 */
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage
{
    public partial class MedicalCopaysPage : ContentPage
    {
        public MedicalCopaysPage()
        {
            InitializeComponent();
        }

        protected override void OnAppearing()
        {
            // Clears any row highlight left from an earlier visit, so nothing shows as chosen on
            // return.
            copayListView.SelectedItem = null;
            base.OnAppearing();
        }
    }
}
