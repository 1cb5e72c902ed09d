/*
 * Code-behind for a XAML-defined Xamarin.Forms page with no logic of its own.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Home
{
    public partial class LogoutWarningPage : ContentPage
    {
        public LogoutWarningPage()
        {
            // Builds the page's content from its XAML markup.
            InitializeComponent();
        }
    }
}
