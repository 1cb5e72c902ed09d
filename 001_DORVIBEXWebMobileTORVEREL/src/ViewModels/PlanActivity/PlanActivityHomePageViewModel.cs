/*
 * Menu view model whose single command sends the user to the page named by the command parameter.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class PlanActivityHomePageViewModel : ViewModelBase
    {
        #region Commands

        public DelegateCommand<string> NavigateToPageCommand { get; }

        #endregion

        public PlanActivityHomePageViewModel(INavigationService navigationService,
                                             IPageDialogService dialogService,
                                             IAppStateService appStateService,
                                             IFacetsDataService facetsDataService)
                                             : base(navigationService, dialogService, appStateService)
        {
            Title = "Plan Activity";
            // The page name comes straight from the view's command parameter and is handed to
            // Navigate unchanged.
            NavigateToPageCommand = new DelegateCommand<string>(pageName => NavigateToPage(pageName));
        }

        void NavigateToPage(string pageName)
        {
            Navigate(pageName);
        }
    }
}
