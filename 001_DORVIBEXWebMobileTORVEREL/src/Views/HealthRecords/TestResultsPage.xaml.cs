/*
 * Code-behind for a Xamarin.Forms page whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class TestResultsPage : ContentPage
    {
        public TestResultsPage()
        {
            // Builds the XAML-declared elements; this must run before any of them are used.
            InitializeComponent();
        }
    }
}
