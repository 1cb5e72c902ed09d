/*
 * Xamarin.Forms page whose layout comes entirely from its XAML, compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ChangePcpPage : ContentPage
    {
        public ChangePcpPage()
        {
            // Builds the controls declared in the XAML; named elements stay unset until this runs.
            InitializeComponent();
        }
    }
}
