/*
 * Backs the billing and payments home page. It sets the page title and exposes one command that
 * passes a page name from the view to the base class Navigate.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Forms;
using Xamarin.Forms.Internals;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.BillingAndPayments
{
    public class BillingAndPaymentsHomePageViewModel : ViewModelBase
    {
        public BillingAndPaymentsHomePageViewModel(INavigationService navigationService,
            IPageDialogService dialogService,
            IAppStateService appStateService,
            IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Billing and Payments";

            // The command parameter is the target page name bound in the view. Navigation happens
            // only through the base class.
            NavigateToPageCommand = new DelegateCommand<string>(pageName => NavigateToPage(pageName));
        }

        public DelegateCommand<string> NavigateToPageCommand { get; }

        private async void NavigateToPage(string pageName) => Navigate(pageName);
    }
}
