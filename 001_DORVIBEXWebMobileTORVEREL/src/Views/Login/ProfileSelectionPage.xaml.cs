/*
 * Xamarin.Forms page whose constructor only builds the layout declared in its paired XAML.
 */
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class ProfileSelectionPage : ContentPage
    {
        public ProfileSelectionPage()
        {
            InitializeComponent();
        }
    }
}
