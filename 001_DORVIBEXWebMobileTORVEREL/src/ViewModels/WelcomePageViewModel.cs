/*
 * Offers a single command that starts member verification by navigating to the verification page
 * wrapped in a navigation page.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class WelcomePageViewModel : ViewModelBase
    {
        #region Constructor

        public WelcomePageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService)
            : base(navigationService, dialogService, appStateService)
        {
            NavigateToMemberVerificationCommand = new DelegateCommand(ExecuteNavigateToMemberVerificationCommand);
        }

        #endregion

        #region Commands

        public DelegateCommand NavigateToMemberVerificationCommand { get; }

        private void ExecuteNavigateToMemberVerificationCommand()
        {
            // The leading slash makes the navigation absolute, so the welcome page is replaced
            // instead of staying on the back stack.
            Navigate("/NavigationPage/MemberVerificationPage", false);
        }

        #endregion
    }
}
