/*
 * Each time the page appears, it asks whether to sign out: "Sign Out" quits the application, and
 * "Cancel" returns the navigation stack to its root page.
 */
using Prism.Navigation;
using Prism.Services;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class LogoutWarningPageViewModel : ViewModelBase
    {
        #region Constructor

        public LogoutWarningPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService)
            : base(navigationService, dialogService, appStateService)
        {

        }

        #endregion

        #region Methods

        public override async void OnAppearing()
        {
            var goToLogout = await DialogService.DisplayAlertAsync("Warning"
                            , "You are about to be signed out. Tap \"Cancel\" to continue your session or tap \"Sign Out\" to end your session now."
                            , "Sign Out"
                            , "Cancel");

            // DisplayAlertAsync returns true only for the accept button, here "Sign Out". The
            // navigation back to the root is started but not awaited.
            if (goToLogout)
            {
                Application.Current.Quit();
            }
            else
            {
                // route back to root
                NavigationService.GoBackToRootAsync();
            }
        }

        #endregion
    }
}
