/*
 * Backs a page that shows a web address in a web view, taking its title and default address from a
 * web view service. Initialize uses a "Url" navigation parameter when one is given and asks the
 * service otherwise. The web view's navigating and navigated events drive the busy and loaded
 * flags through the two commands.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class WebViewPageViewModel : ViewModelBase
    {
        private IWebViewService _webViewService;
        private string _url;

        public WebViewPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IWebViewService webViewService)
            : base(navigationService, dialogService, appStateService)
        {
            _webViewService = webViewService;
            NavigatingCommand = new DelegateCommand(ExecuteNavigatingCommand);
            NavigatedCommand = new DelegateCommand(ExecuteNavigatedCommand);
        }

        public string Url
        {
            get => _url;
            set => SetProperty(ref _url, value);
        }

        public DelegateCommand NavigatingCommand { get; }
        public DelegateCommand NavigatedCommand { get; }

        public void ExecuteNavigatingCommand()
        {
            // Each new load in the web view resets the flags until NavigatedCommand runs.
            IsBusy = true;
            IsDoneLoading = false;
        }

        public void ExecuteNavigatedCommand()
        {
            IsBusy = false;
            IsDoneLoading = true;
        }

        public override async void Initialize(INavigationParameters parameters)
        {
            try
            {
                IsBusy = true;
                IsDoneLoading = false;

                Title = _webViewService.Title;

                var urlParam = parameters.GetValue<string>("Url");

                // An empty or whitespace-only parameter falls through to the service, just like a
                // missing one.
                if (!string.IsNullOrWhiteSpace(urlParam))
                {
                    Url = urlParam;
                }
                else
                {
                    Url = await _webViewService.GetUrlAsync();
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, "There was a problem loading the page. Please try agian later.");
            }
            finally
            {
                // Only the busy flag is cleared here. IsDoneLoading is left to NavigatedCommand.
                IsBusy = false;
            }
        }
    }
}
