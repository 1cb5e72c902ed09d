/*
 * Code-behind for a Xamarin.Forms page whose content is declared in compiled XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HelpfulLinks
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class DisclaimerPage : ContentPage
    {
        public DisclaimerPage()
        {
            // Builds the XAML-declared content, so named elements can be used only after this
            // call.
            InitializeComponent();
        }
    }
}
