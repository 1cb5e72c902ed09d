/*
 * Code-behind for a XAML-compiled ContentPage whose constructor does nothing beyond building the
 * controls declared in its markup.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthRecordsAuthorizationPage : ContentPage
    {
        public HealthRecordsAuthorizationPage()
        {
            // Builds the markup's controls for this page.
            InitializeComponent();
        }
    }
}
