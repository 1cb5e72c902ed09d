/*
 * A Xamarin.Forms page whose constructor builds the layout declared in its XAML.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Login
{
    public partial class LoginCallbackPage : ContentPage
    {
        public LoginCallbackPage ()
        {
            
			// XAML-named elements stay null until this call creates them.
			InitializeComponent ();
		}
    }
}
