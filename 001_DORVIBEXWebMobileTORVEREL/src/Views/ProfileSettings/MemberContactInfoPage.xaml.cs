/*
 * Code-behind for a Xamarin.Forms page whose XAML is compiled at build time; it adds no logic of
 * its own.
 */
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels.ProfileSettings;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.ProfileSettings
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberContactInfoPage : ContentPage
	{
        public MemberContactInfoPage()
        {
            // Creates the controls declared in the page's XAML, so they exist only after this
            // call.
            InitializeComponent();
        }
    }
}
