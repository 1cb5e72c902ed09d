/*
 * Code-behind for a XAML page that intercepts the hardware back button. On the view model's base
 * page it asks the user to confirm signing out and closes the app on confirmation; elsewhere it
 * falls back to the default back handling.
 */
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.CareOptions
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class CareOptionsHomePage : ContentPage
    {
        public CareOptionsHomePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            // Assumes the BindingContext is a ViewModelBase; any other type throws
            // InvalidCastException.
            var viewModel = (ViewModelBase)BindingContext;

            if (viewModel.IsOnBasePage())
            {
                WarnUser();
                // Returning true marks the press as handled, so the page stays while the dialog,
                // which is not awaited, is shown.
                return true;
            }
            else
            {
                return base.OnBackButtonPressed();
            }
        }

        private async void WarnUser()
        {
            bool signOutConfirmed = await DisplayAlert(
                "Warning",
                "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.",
                "Sign Out",
                "Cancel");

            // Choosing Cancel returns false and leaves the session running.
            if (signOutConfirmed)
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
        }
    }
}
