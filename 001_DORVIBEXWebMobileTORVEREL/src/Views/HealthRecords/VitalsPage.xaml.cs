using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    /// <summary>
    /// The selected member's vitals, one group per date.
    /// </summary>
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class VitalsPage : ContentPage
    {
        public VitalsPage()
        {
            InitializeComponent();
        }
    }
}
