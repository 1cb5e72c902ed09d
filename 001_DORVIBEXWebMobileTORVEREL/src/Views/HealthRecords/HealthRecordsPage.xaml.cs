/*
 * Code-behind for a page that, when its view model reports being on the base page, turns the back
 * button into a sign-out prompt and closes the application once the user confirms.
 */
using System;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.HealthRecords
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class HealthRecordsPage : ContentPage
    {
        public HealthRecordsPage()
        {
            InitializeComponent();
        }

        protected override bool OnBackButtonPressed()
        {
            if ((BindingContext as ViewModelBase).IsOnBasePage())
            {
                WarnUser();
                // Returning true marks the press as handled, so the page stays put while the alert
                // runs unawaited.
                return true;
            }

            return base.OnBackButtonPressed();
        }

        async void WarnUser()
        {
            // DisplayAlert yields true for the accept button, which here is "Sign Out".
            if (await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.", "Sign Out", "Cancel"))
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication();
            }
        }
    }
}
