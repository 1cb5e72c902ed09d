/*
 * Code-behind for a Xamarin.Forms content page; its constructor only builds the layout declared in
 * XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class ProblemsPage : ContentPage
    {
        public ProblemsPage()
        {
            InitializeComponent();
        }
    }
}
