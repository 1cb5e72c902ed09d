/*
 * Code-behind for a Xamarin.Forms page whose layout comes from XAML compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class InsuranceCardViewerPage : ContentPage
    {
        public InsuranceCardViewerPage()
        {
            // Builds the XAML-defined controls, so any code touching them must come after this
            // call.
            InitializeComponent();
        }
    }
}
