/*
 * Code-behind for a Xamarin.Forms page whose layout is compiled from its XAML; it adds no
 * behavior.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Notifications
{
	[XamlCompilation(XamlCompilationOptions.Compile)]
	public partial class PushNotificationsSettingsPage : ContentPage
	{
		public PushNotificationsSettingsPage ()
		{
			// Builds the XAML-declared controls, so it must run before any named element is used.
			InitializeComponent ();
		}
	}
}
