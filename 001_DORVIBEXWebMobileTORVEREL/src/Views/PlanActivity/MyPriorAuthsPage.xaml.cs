using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    /// <summary>
    /// The selected member's prior authorizations; tapping one opens its details.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MyPriorAuthsPage : ContentPage
    {
        public MyPriorAuthsPage()
        {
            InitializeComponent();
        }
    }
}
