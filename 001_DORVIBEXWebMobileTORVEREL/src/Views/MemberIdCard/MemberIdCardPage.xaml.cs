using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Controls;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using Xamarin.Forms.Xaml;
using Prism.Mvvm;
using FFImageLoading.Svg.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.Views.MemberIdCard
{
    [XamlCompilation(XamlCompilationOptions.Compile)]
    public partial class MemberIdCardPage : ContentPage
    {
        public MemberIdCardPage()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Overriden method is called whenever a hardware back button is pressed
        /// </summary>
        /// <returns></returns>
        protected override bool OnBackButtonPressed()
        {
            // Assumes the BindingContext derives from ViewModelBase; any other type makes this
            // cast null and throws.
            if ((BindingContext as ViewModels.ViewModelBase).IsOnBasePage()) // check if this is the start page to popup alert
            {
                // WarnUser is async void and not awaited, so this returns before the alert is
                // answered; the app closes later only if "Sign Out" is chosen.
                WarnUser();
                return true;
            }

            // Returning true on the start page consumes the press so the page is not popped; every
            // other page falls back to the default navigation.
            return base.OnBackButtonPressed();
        }

        /// <summary>
        /// Alerts the user to close the application
        /// </summary>
        private async void WarnUser()
        {
            if (await DisplayAlert("Warning", "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now.", "Sign Out", "Cancel"))
            {
                DependencyService.Get<ICloseApplicaitonService>().CloseApplication(); // close the application
            }
        }
    }
}
