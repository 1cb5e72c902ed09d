/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time.
 */
using Xamarin.Forms.Xaml;
using Prism.Mvvm;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PriorAuthDetailsPage
    {
        public PriorAuthDetailsPage()
        {
            // Builds the controls declared in the XAML; without this call the page shows nothing.
            InitializeComponent();
        }
    }
}
