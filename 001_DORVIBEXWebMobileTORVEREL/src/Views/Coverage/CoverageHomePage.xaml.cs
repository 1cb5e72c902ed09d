/*
 * Intercepts the back button on this page: at the base page it asks the user to confirm signing
 * out instead of navigating back.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Services;

using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.Coverage
{
	public partial class CoverageHomePage : ContentPage
	{
		public CoverageHomePage()
		{
			InitializeComponent();
		}

		protected override bool OnBackButtonPressed()
		{
			if ((BindingContext as ViewModels.ViewModelBase).IsOnBasePage())
			{
				WarnUser();

				// Returning true marks the press as handled, so the page stays while the alert is
				// open.
				return true;
			}

			return base.OnBackButtonPressed();
		}

		async private void WarnUser()
		{
			var result = await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.", "Sign Out", "Cancel");

			// True means the user tapped "Sign Out", the accept button.
			if (result)
			{
				DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
			}
		}
	}
}
