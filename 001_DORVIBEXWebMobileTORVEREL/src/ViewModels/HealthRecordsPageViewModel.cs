/*
 * Backs a menu page with a single command that takes a page name as its parameter and hands it to
 * the base class's Navigate, so each bound entry chooses its destination through its command
 * parameter.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class HealthRecordsPageViewModel : ViewModelBase
    {
        public HealthRecordsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Health Records";

            NavigateToPageCommand = new DelegateCommand<string>((pageName) => NavigateToPage(pageName));
        }

        public DelegateCommand<string> NavigateToPageCommand { get; }

        private void NavigateToPage(string pageName)
        {
            Navigate(pageName);
        }
    }
}
