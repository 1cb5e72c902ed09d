using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    /// <summary>
    /// The selected member's claim history; tapping a claim opens its details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyClaimsPage : ContentPage
    {
        public MyClaimsPage()
        {
            InitializeComponent();
        }
    }
}
