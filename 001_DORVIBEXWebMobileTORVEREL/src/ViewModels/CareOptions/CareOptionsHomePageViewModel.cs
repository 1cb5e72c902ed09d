/*
 * Backs the care options home page, turning four commands into actions: a confirmed call to a
 * fixed advice-nurse number, a confirmed launch of an external clinic app through IOpenAppService,
 * opening the find-a-doctor web page, and moving to the care locations page. The find-a-doctor
 * flow gives the shared IWebViewService a title and a URL callback before navigating to
 * WebViewPage. On Android it first fetches the URL and opens URLs with certain markers in the
 * system browser instead. The locations page opens only after IAppPermissionsService reports that
 * location permission is granted.
 */
using System;
using System.Threading.Tasks;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.CareOptions
{
    public class CareOptionsHomePageViewModel : ViewModelBase
    {
        private IWebViewService _webViewService;
        private IFacetsDataService _facetsDataService;
        private IAppPermissionsService _appPermissionsService;

        public DelegateCommand CallAdviceNurseCommand { get; }

        public DelegateCommand OpenNowClinicAppCommand { get; }

        public DelegateCommand OpenFindDoctorPageCommand { get; }

        public DelegateCommand NavigateToLocationPageCommand { get; }

        public CareOptionsHomePageViewModel(INavigationService navigationService, 
            IPageDialogService dialogService, 
            IAppStateService appStateService,
            IFacetsDataService facetsDataService,
            IWebViewService webViewService,
            IAppPermissionsService appPermissionsService) 
            : base(navigationService, dialogService, appStateService)
        {

            Title = "Care Options";

            _webViewService = webViewService;
            _facetsDataService = facetsDataService;
            _appPermissionsService = appPermissionsService;
            
            CallAdviceNurseCommand = new DelegateCommand(ShowAdviceNurseCallDialog);

            OpenNowClinicAppCommand = new DelegateCommand(OpenNowClinicApp);

            OpenFindDoctorPageCommand = new DelegateCommand(ExecuteFindDoctorCommand);

            NavigateToLocationPageCommand = new DelegateCommand(async () => await NavigateToLocaitonPageAsync());
        }

        /// <summary>
        /// Dialer failures are reported to the user rather than thrown out of this async void
        /// handler. An unsupported device gets its own message; any other failure gets a generic
        /// message and also goes to the shared exception handler.
        /// </summary>
        private async void ShowAdviceNurseCallDialog()
        {
            if (await DialogService.DisplayAlertAsync("Advice Nurse", "1-800-555-0100", "Call", "Cancel"))
            {

                try
                {
                    PhoneDialer.Open("1-800-555-0100");
                }
                catch (FeatureNotSupportedException)
                {
                    await ShowError("Phone Dialer is not supported on this device");
                }
                catch (Exception ex)
                {
                    await ShowError("Cannot call at this time.");
                    await HandleExceptionAsync(ex, true);
                }

            }
        }

        private async void OpenNowClinicApp()
        {
             if (await DialogService.DisplayAlertAsync("NowClinic", "Open the NowClinic application?", "OK", "Cancel"))
             {
                DependencyService.Get<IOpenAppService>().OpenExternalApp("NOWCLINIC");
             }
        }

        private async void ExecuteFindDoctorCommand()
        {
            try
            {
                _webViewService.Title = "Find A Doctor";

                // GetUrlAsync is assigned a delegate, not a URL. Whatever invokes it fetches the
                // URL at that moment.
                _webViewService.GetUrlAsync = GetFindDoctorUrl;


                if (Device.RuntimePlatform == Device.Android)
                {
                    IsBusy = true;

                    string findDoctorUrl = await GetFindDoctorUrl();

                    // A URL containing either marker opens in the external browser, and the method
                    // returns before navigating to WebViewPage. The finally block still clears
                    // IsBusy on that path and on errors.
                    if (findDoctorUrl.Contains("MyPELTENIX_DALLATRA") || findDoctorUrl.Contains("MyPELTENIX_ClarkCounty"))
                    {
                        // Opening it in the default browser so that
                        // it doesn't crash (not sure why)
                        await Browser.OpenAsync(findDoctorUrl);
                        IsBusy = false;
                        return;
                    }
                }
                
                Navigate("WebViewPage");
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
            finally
            {
                IsBusy = false;
            }
        }

        /// <summary>
        /// Reads SelectedMember at call time, so the URL follows whichever member is selected when
        /// the delegate runs.
        /// </summary>
        private async Task<string> GetFindDoctorUrl()
        {
            return await _facetsDataService.GetFindDoctorUrl(AppStateService.SelectedMember.MemberCk);
        }

        private async Task NavigateToLocaitonPageAsync()
        {
            // When permission is refused or the prompt is cancelled, this command does nothing
            // further; the page stays where it is.
            bool permissionsGranted = await _appPermissionsService.CheckLoctionPermissinsAsync();

            if (permissionsGranted)
            {
                await NavigationService.NavigateAsync("CareLocationsPage");
            }
        }
    }
}
