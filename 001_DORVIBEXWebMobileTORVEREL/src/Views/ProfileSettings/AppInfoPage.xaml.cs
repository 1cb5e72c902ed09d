/*
 * Code-behind for a ContentPage compiled from XAML at build time; its constructor just loads the
 * markup-defined controls.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class AppInfoPage : ContentPage
    {
        public AppInfoPage()
        {
            InitializeComponent();
        }
    }
}
