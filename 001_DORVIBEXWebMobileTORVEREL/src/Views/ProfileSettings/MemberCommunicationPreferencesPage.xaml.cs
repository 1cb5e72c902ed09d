/*
 * Code-behind for a Xamarin.Forms page whose content comes from its build-time compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberCommunicationPreferencesPage : ContentPage
    {
        public MemberCommunicationPreferencesPage()
        {
            // Builds the XAML-declared controls; named elements stay null until this call runs.
            InitializeComponent();
        }
    }
}
