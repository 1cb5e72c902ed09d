/*
 * Code-behind for a Xamarin.Forms page whose XAML layout is compiled at build time.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.Web.Mobile.TORVEREL.Controls;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CopayPage : ContentPage
    {
        public CopayPage()
        {
            // Builds the page from its XAML, so code using named elements must run after this
            // call.
            InitializeComponent();
        }
    }
}
