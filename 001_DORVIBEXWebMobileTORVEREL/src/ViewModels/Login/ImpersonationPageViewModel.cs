/*
 * Lets a user enter a Synevan id to impersonate and reruns the login callback with it. Setting
 * SynevanId also sets IsImpersonationButtonEnabled, which is the command's predicate, so it
 * returns true only for a non-empty id.
 */
using Prism.Common;
using Prism.Commands;
using IdentityModel.OidcClient;
using IdentityModel.OidcClient.Browser;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Forms;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;
using Prism;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Login
{
    public class ImpersonationPageViewModel : ViewModelBase
    {
        private bool _isImpersonationButtonEnabled;
        private string _synevanId;

        public ImpersonationPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService,
            IWebViewService webViewService, IPdfViewerService pdfViewerService, IFacetsDataService facetsDataService) : base(navigationService, dialogService, appStateService)
        {
            Title = "Impersonate User";

            ImpersonateMemberCommand = new DelegateCommand(ExecuteImpersonateMemberCommand, () => IsImpersonationButtonEnabled);
        }

        public DelegateCommand ImpersonateMemberCommand { get; }

        public bool IsImpersonationButtonEnabled
        {
            get => _isImpersonationButtonEnabled;
            set => SetProperty(ref _isImpersonationButtonEnabled, value);
        }

        public string SynevanId {
            get => _synevanId;
            set
            {
                SetProperty(ref _synevanId, value);
                // Null and empty values turn the flag off; whitespace still counts as an id.
                IsImpersonationButtonEnabled = !string.IsNullOrEmpty(value);
            }
        }

        private void ExecuteImpersonateMemberCommand()
        {
            // LoginCallbackPageViewModel passes this value to LoginAsync as the user to
            // impersonate. Because the value is not empty, it skips the demo-account prompt.
            var parameters = new NavigationParameters { { "ImpersonateUser", SynevanId } };
            Navigate("LoginCallbackPage", parameters, false);
        }
    }
}
