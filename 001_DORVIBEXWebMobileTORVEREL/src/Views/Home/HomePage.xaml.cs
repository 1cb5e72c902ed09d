/*
 * Intercepts the back button on the home page and, when the bound view model is on its base page,
 * asks the user to confirm signing out before closing the app through a platform service.
 */
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Home
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HomePage : ContentPage
	{
		public HomePage ()
		{
			InitializeComponent ();
		}

        protected override bool OnBackButtonPressed()
        {
            if ((BindingContext as ViewModelBase).IsOnBasePage())
            {
                WarnUser();
                // Returning true marks the back press as handled, so the page is not popped.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async void WarnUser()
        {
            bool result = await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.", "Sign Out", "Cancel");
            // DisplayAlert returns true for the accept button, here "Sign Out".
            if (result)
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
            }
        }
    }
}
