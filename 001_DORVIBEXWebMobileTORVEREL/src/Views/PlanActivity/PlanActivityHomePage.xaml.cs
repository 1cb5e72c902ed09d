/*
 * Intercepts the hardware back button so that, on the view model's base page, back asks the user
 * to confirm signing out instead of navigating, and confirming closes the app through a platform
 * service from DependencyService.
 */
using Prism.Mvvm;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.PlanActivity
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class PlanActivityHomePage : ContentPage
    {
        public PlanActivityHomePage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            if ((BindingContext as ViewModelBase).IsOnBasePage())
            {
                WarnUser();
                // Returning true marks the press as handled so no page is popped, while the alert
                // shows without being awaited.
                return true;
            }
            return base.OnBackButtonPressed();
        }

        private async void WarnUser()
        {
            bool answer = await DisplayAlert(
                "Warning",
                "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.",
                "Sign Out",
                "Cancel");

            // True means the accept button, "Sign Out", was tapped.
            if (answer)
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
            }

        }
    }
}
