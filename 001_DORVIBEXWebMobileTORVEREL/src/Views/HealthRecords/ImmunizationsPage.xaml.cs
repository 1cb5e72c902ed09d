/*
 * Xamarin.Forms page whose code-behind only loads its XAML-defined layout.
 */
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ImmunizationsPage : ContentPage
    {
        public ImmunizationsPage()
        {
            // Builds the compiled XAML controls; named elements are unusable before this runs.
            InitializeComponent();

        }
    }
}
