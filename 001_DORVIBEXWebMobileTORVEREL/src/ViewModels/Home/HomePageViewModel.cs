/*
 * Drives the member home screen: it loads a member summary from the Facets data service, puts the
 * subscriber first, turns the Medical and Dental deductible accumulators into display labels, and
 * publishes the result through bindable properties. Loading runs once at construction and again
 * whenever the base class invokes its selected-member hook, with IsBusy and IsMemberSummaryVisible
 * toggled around each load. The other commands hand off elsewhere: to named pages, to the system
 * browser for a doctor search URL, to the phone dialer, to an external app, and to a care
 * locations page that first passes a location permission check.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Microcharts;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using Xamarin.Forms.Maps;
using Entry = Microcharts.Entry;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.Home
{
    public class HomePageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;
        private readonly IAppStateService _appStateService;
        private readonly IWebViewService _webViewService;
        private readonly IAppPermissionsService _appPermissionService;
        private bool _isMemberSummaryVisible;
        private MemberSummary _memberSummary;
        private MemberDetails _selectedDependent;

        public HomePageViewModel(INavigationService navigationService, IPageDialogService dialogService, 
                                IFacetsDataService facetsDataService, IAppStateService appStateService, IWebViewService webViewService,
                                IAppPermissionsService appPermissionsService)
                                : base(navigationService, dialogService, appStateService)
        {
            Title = "MyPELTENIX";
            _facetsDataService = facetsDataService;
            _appStateService = appStateService;
            _webViewService = webViewService;
            _appPermissionService = appPermissionsService;

            NavigateToPageCommand = new DelegateCommand<string>((pageName) => NavigateToPage(pageName));
            FindDoctorCommand = new DelegateCommand(ExecuteFindDoctorCommand);
            CallAdviceNurseCommand = new DelegateCommand(ShowAdviceNurseCallDialog);
            OpenNowClinicAppCommand = new DelegateCommand(OpenNowClinicApp);
            NavigateToChangePcpCommand = new DelegateCommand<string>(async (memberNumber) => await NavigateToChangePcpAsync(memberNumber));
            NavigateToCareLocationsPageCommand = new DelegateCommand(async () => await ExecuteNavigateToCareLocationsPageCommand());
            // Handing GetMemberSummary to the base hook makes every invocation of that hook reload
            // the summary; the call on the next line does the first load without waiting for a
            // member change.
            OnSelectedMemberChange = () => GetMemberSummary();
            GetMemberSummary();
        }

        public bool IsMemberSummaryVisible 
        {
            get => _isMemberSummaryVisible; 
            set => SetProperty(ref _isMemberSummaryVisible, value);
        }
            
        public MemberSummary MemberSummary
        {
            get => _memberSummary; set => SetProperty(ref _memberSummary, value);
        }

        public MemberDetails SelectedDependent
        {
            get => _selectedDependent; set => SetProperty(ref _selectedDependent, value);
        }

        /// <summary>
        /// A new chart is built on every read of this property; the four equal entries of 25 split
        /// the donut into quarters, and labels are drawn larger on platforms other than iOS.
        /// </summary>
        public Chart BenefitsChart
        {
            get
            {
                var entries = new[] {
                    new Entry(25) { Label = "Medical", Color = SkiaSharp.SKColor.Parse("#479DCE") },
                    new Entry(25) { Label = "Dental", Color = SkiaSharp.SKColor.Parse("#CC4220") },
                    new Entry(25) { Label = "Vision", Color = SkiaSharp.SKColor.Parse("#F2B743") },
                    new Entry(25) { Label = "Pharmacy", Color = SkiaSharp.SKColor.Parse("#842374") }
                };

                return new DonutChart() { 
                    Entries = entries,
                    HoleRadius = 0.8f,
                    BackgroundColor = SkiaSharp.SKColor.Empty,
                    Margin = 15,
                    LabelTextSize = Device.RuntimePlatform == Device.iOS ? 30 : 45
                };
            }
        }

        /// <summary>
        /// Reads the selected profile's list on each access; this class raises no change
        /// notification for it.
        /// </summary>
        public IList<MemberDetails> MemberDepedents
        {
            get
            {
                return AppStateService.SelectedProfile.MemberDetails;
            }
        }

        public DelegateCommand<string> NavigateToPageCommand { get; }

        public DelegateCommand GetMemberDeductiblesCommand { get; }

        public DelegateCommand FindDoctorCommand { get; }

        public DelegateCommand CallAdviceNurseCommand { get; }

        public DelegateCommand OpenNowClinicAppCommand { get; }

        public DelegateCommand<string> NavigateToChangePcpCommand { get; }

        public DelegateCommand NavigateToCareLocationsPageCommand { get; }

        /// <summary>
        /// Runs as async void, so callers cannot await it, and all errors are caught here. The
        /// summary area is hidden while loading and shown again in finally even after a failure,
        /// and it then shows whatever MemberSummary held before.
        /// </summary>
        private async void GetMemberSummary()
        {
            try
            {
                IsBusy = true;
                IsMemberSummaryVisible = false;
                // SelectedDependent is copied from app state before the network work, so it is
                // updated even when loading fails.
                SelectedDependent = _appStateService.SelectedMember;
                await CheckConnectivityAsync();
                await GetMemberSummaryAsync();
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
                IsMemberSummaryVisible = true;
            }
        }

        private async Task GetMemberSummaryAsync()
        {
            var memberSummary = await _facetsDataService.GetMemberSummaryAsync();
            // OrderByDescending on a bool puts true first, so the subscriber lands at the top;
            // LINQ ordering is stable, so the other members keep the order the service returned.
            memberSummary.Members = memberSummary.Members.OrderByDescending(x => x.IsSubscriber).ToList();
            SetDeductiblesValues(memberSummary.DeductiblesAccumulators.Medical);
            SetDeductiblesValues(memberSummary.DeductiblesAccumulators.Dental);
            // Labels are filled in before assignment, so bindings notified by SetProperty see
            // completed AmountLabel values.
            MemberSummary = memberSummary;
        }

        /// <summary>
        /// Each accumulator can yield a member line, a family line, both or neither, depending on
        /// its ShowMember and ShowFamily flags. The member line is prefixed with the first name of
        /// app state's selected member, not a name taken from the accumulator.
        /// </summary>
        private void SetDeductiblesValues(IList<MemberAccumlators> accumlators)
        {
            foreach (var accumlator in accumlators)
            {
                if (accumlator.ShowMember)
                {
                    var label = GetDeductibleLabel(accumlator.Member, accumlator.UnitType);
                    accumlator.Member.AmountLabel =  $"{_appStateService.SelectedMember.MemberFirstName}: {label}";
                }

                if (accumlator.ShowFamily)
                {
                    var label = GetDeductibleLabel(accumlator.Family, accumlator.UnitType);
                    accumlator.Family.AmountLabel = $"Family: {label}";
                }
            }
        }

        /// <summary>
        /// Example: unit "Money" with Paid 250 and Max 1000 gives "$250.00 of $1,000.00 Spent"
        /// under an en-US culture, since :C follows the current culture; unit "Visits" with Paid
        /// 3.9 and Max 10 gives "3 of 10 Used" because the casts truncate. Any other unit type
        /// returns an empty string, which leaves only the prefix, such as "Family: ".
        /// </summary>
        private string GetDeductibleLabel(MemberDeductible deductible, string unitType)
        {
            return unitType switch
            {
                "Money" => $"{deductible.Paid:C} of {deductible.Max:C} Spent",
                "Visits" => $"{(int)deductible.Paid} of {(int)deductible.Max} Used",
                _ => string.Empty,
            };
        }

        private void NavigateToPage(string pageName)
        {
            Navigate(pageName);
        }

        /// <summary>
        /// The member number travels to ChangePcpPage under the "MemberNumber" key.
        /// </summary>
        private async Task NavigateToChangePcpAsync(string memberNumber)
        {
            var navParams = new NavigationParameters
            {
                { "MemberNumber", memberNumber }
            };
            await NavigationService.NavigateAsync("ChangePcpPage", navParams);
        }

        /// <summary>
        /// The web view service's title and URL factory are set before the fetch, so that service
        /// can fetch the same URL later; this method itself opens the URL in the system browser.
        /// IsBusy is also cleared in finally, so it is reset when the fetch or launch fails.
        /// </summary>
        private async void ExecuteFindDoctorCommand()
        {
            try
            {
                _webViewService.Title = "Find A Doctor";
                _webViewService.GetUrlAsync = () => GetFindDoctorUrl();
                IsBusy = true;
                var url = await GetFindDoctorUrl();
                await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
                IsBusy = false;
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
            finally
            {
                IsBusy = false;
            }
        }

        private async Task<string> GetFindDoctorUrl()
        {
            // Reads the member selected at call time, so a URL fetched later through the factory
            // follows member changes.
            return await _facetsDataService.GetFindDoctorUrl(AppStateService.SelectedMember.MemberCk);
        }

        /// <summary>
        /// Dials only when the user picks "Call". The FeatureNotSupportedException catch must come
        /// before the general one, which also passes the exception to the base handler.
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
                    await HandleExceptionAsync(ex);
                }
            }
        }

        private async void OpenNowClinicApp()
        {
            if (await DialogService.DisplayAlertAsync("NowClinic", "Open the NowClinic application?", "OK", "Cancel"))
            {
                // The service is resolved from DependencyService at each call, so the platform
                // implementation is picked at run time.
                DependencyService.Get<IOpenAppService>().OpenExternalApp("NOWCLINIC");
            }
        }

        private async Task ExecuteNavigateToCareLocationsPageCommand()
        {
            // When the permission check returns false nothing happens, and the user stays on this
            // page.
            if (await _appPermissionService.CheckLoctionPermissinsAsync())
            {
                await NavigationService.NavigateAsync("CareLocationsPage");
            }
        }

        public override void OnAppearing()
        {
            base.OnAppearing();
        }
    }
}
