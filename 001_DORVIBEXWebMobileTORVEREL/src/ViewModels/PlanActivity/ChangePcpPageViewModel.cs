/*
 * Drives the screen where a member asks to change their primary care provider or OB/GYN. Init
 * resets the form from AppStateService.SelectedMember. Initialize runs it after navigation, and it
 * is also the OnSelectedMemberChange callback. The user then searches by name through
 * PcpSearchAsync and picks a result with PcpSeleted, which turns saving on. SavePcpChangeAsync
 * confirms the choice, builds a PcpChangeCriteria and sends it to the data service. ShowPopup is
 * shared by the busy overlay and the search window, so each helper that clears it hides the popup
 * for both.
 */
using Microsoft.AppCenter.Analytics;
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class ChangePcpPageViewModel : ViewModelBase
    {
        private readonly IFacetsDataService _facetsDataService;
        private readonly IWebViewService _webViewService;
        /// <summary>
        /// Both values fill the provider type picker. Comparing SelectedProviderType with PCP_TYPE
        /// picks the label in ProviderTypeChanged and the MP or MG code sent on save.
        /// </summary>
        private const string PCP_TYPE = "Primary Care Provider";
        private const string OBGYN = "OB/GYN";

        /// <summary>
        /// Evaluated once when the view model is built, so it is one day after construction, not
        /// after the page is shown. For example, built at 10:00 on the 5th, it gives 10:00 on the
        /// 6th.
        /// </summary>
        public DateTime EffectiveMinimumDate { get; } = DateTime.Now.AddDays(1);

        #region Properties
        private string _pcpId;
        private DateTime _effectiveDate;
        private string _reason;
        private string _pcpSearchName;
        private string _currentProvider;
        private PcpModel _selectedPcp;
        private ObservableCollection<PcpModel> _pcpSearchResults;
        /// <summary>
        /// Init and a search with no hits set it false. Only PcpSeleted sets it true.
        /// </summary>
        private bool _canSave;
        private ObservableCollection<string> _providerTypeOptions;
        private string _selectedProviderType;
        private bool _hasObgyn;
        private string _selectedMemberName;
        /// <summary>
        /// Opens or closes the search results window. ToggleSearchWindow sets it together with
        /// _showPopup, but PcpSearchAsync also sets it on its own while loading.
        /// </summary>
        private bool _showPcpSearch;
        /// <summary>
        /// Popup overlay flag, written by both ToggleBusy and ToggleSearchWindow.
        /// </summary>
        private bool _showPopup;

        public string PcpId
        {
            get { return _pcpId; }
            set { SetProperty(ref _pcpId, value); }
        }

        public DateTime EffectiveDate
        {
            get { return _effectiveDate; }
            set { SetProperty(ref _effectiveDate, value); }
        }

        public string Reason
        {
            get { return _reason; }
            set { SetProperty(ref _reason, value); }
        }

        public string PcpSearchName
        {
            get { return _pcpSearchName; }
            set { SetProperty(ref _pcpSearchName, value); }
        }

        public string CurrentProvider
        {
            get { return _currentProvider; }
            set { SetProperty(ref _currentProvider, value); }
        }

        public PcpModel SelectedPcp
        {
            get { return _selectedPcp; }
            set { SetProperty(ref _selectedPcp, value); }
        }

        public ObservableCollection<PcpModel> PcpSearchResults
        {
            get { return _pcpSearchResults; }
            set { SetProperty(ref _pcpSearchResults, value); }
        }

        public bool CanSave
        {
            get { return _canSave; }
            set { SetProperty(ref _canSave, value); }
        }

        public ObservableCollection<string> ProviderTypeOptions
        {
            get { return _providerTypeOptions; }
            set { SetProperty(ref _providerTypeOptions, value); }
        }

        public string SelectedProviderType
        {
            get { return _selectedProviderType; }
            set { SetProperty(ref _selectedProviderType, value); }
        }

        public bool HasObgyn
        {
            get { return _hasObgyn; }
            set { SetProperty(ref _hasObgyn, value); }
        }

        public string SelectedMemberName
        {
            get { return _selectedMemberName; }
            set { SetProperty(ref _selectedMemberName, value); }
        }

        public bool ShowPcpSearch
        {
            get { return _showPcpSearch; }
            set { SetProperty(ref _showPcpSearch, value); }
        }

        public bool ShowPopup
        {
            get { return _showPopup; }
            set { SetProperty(ref _showPopup, value); }
        }
        #endregion
        #region Commands

        public DelegateCommand SavePcpChangeCommand { get; }
        public DelegateCommand PcpSearchCommand { get; }
        public DelegateCommand<PcpModel> PcpSelectedCommand { get; }
        public DelegateCommand ProviderTypeChangedCommand { get; }
        public DelegateCommand<object> ToggleShowSearchCommand { get; }
        public DelegateCommand GoToFindDoctorCommand { get; }

        #endregion

        public ChangePcpPageViewModel(INavigationService navigationService,
                                      IPageDialogService dialogService,
                                      IAppStateService appStateService,
                                      IFacetsDataService facetsDataService,
                                      IWebViewService webViewService)
                                      : base(navigationService, dialogService, appStateService)
        {
            Title = "Change Primary Provider";

            _facetsDataService = facetsDataService;
            _webViewService = webViewService;

            // Init is registered as the OnSelectedMemberChange callback, so the same reset used
            // after navigation also runs through that hook.
            OnSelectedMemberChange = Init;

            // ObservesProperty re-raises CanExecuteChanged whenever CanSave changes.
            SavePcpChangeCommand = new DelegateCommand(async () => await SavePcpChangeAsync()).ObservesProperty(() => CanSave);
            PcpSearchCommand = new DelegateCommand(async () => await PcpSearchAsync());
            PcpSelectedCommand = new DelegateCommand<PcpModel>(PcpSeleted);
            ProviderTypeChangedCommand = new DelegateCommand(ProviderTypeChanged);
            // The parameter is turned into text and parsed, so it must read "True" or "False"
            // (case ignored, surrounding spaces allowed). Any other text makes Boolean.Parse
            // throw, and a null parameter throws on ToString.
            ToggleShowSearchCommand = new DelegateCommand<object>((isVisible) => ToggleSearchWindow(Boolean.Parse(isVisible.ToString())));
            GoToFindDoctorCommand = new DelegateCommand(async () => await ExecuteGoToFindDoctorCommand());
        }

        /// <summary>
        /// A MemberNumber parameter that differs from the current member and matches one in
        /// SelectedProfile.MemberDetails becomes the selected member, and the change event is
        /// raised before the form is reset. A missing or unknown number leaves the current member
        /// as it is. The method is async void, so the navigation caller does not wait for it.
        /// </summary>
        public override async void Initialize(INavigationParameters parameters)
        {
            string selectedMemberNumber;
            if (parameters.TryGetValue("MemberNumber", out selectedMemberNumber))
            {
                // Current selected member in picker is different from the preselected member in parameters
                if (AppStateService.SelectedMember.MemberNumber != selectedMemberNumber)
                {
                    // Get member from list of members
                    var selectedMember = AppStateService.SelectedProfile.MemberDetails.FirstOrDefault(member =>
                        member.MemberNumber == selectedMemberNumber);
                    // If the member exists in list of member set the seleced member in AppState then raise the event
                    if (selectedMember != null)
                    {
                        AppStateService.SelectedMember = selectedMember;
                        await RaiseSelectedMemberChangedEventAsync();
                    }
                }
            }
            Init();
        }

        public void Init()
        {
            // Shows fallback text when the member's PCP name is null or empty.
            CurrentProvider = string.IsNullOrEmpty(AppStateService.SelectedMember.PcpName) ? "No Primary Provider Selected" : AppStateService.SelectedMember.PcpName;
            PcpSearchResults = new ObservableCollection<PcpModel>();
            ProviderTypeOptions = new ObservableCollection<string> { PCP_TYPE, OBGYN };
            SelectedProviderType = PCP_TYPE;
            // Only an exact "F" turns on the OB/GYN option; "f", null or any other value leaves it
            // false.
            HasObgyn = AppStateService.SelectedMember.Gender == "F";
            Reason = string.Empty;
            SelectedMemberName = $"{AppStateService.SelectedMember.MemberFirstName} {AppStateService.SelectedMember.MemberLastName}";
            // Placeholder that sets only ProviderName, so the selection shows a prompt. Its
            // BookCode and ProviderId stay unset until PcpSeleted replaces it.
            SelectedPcp = new PcpModel() { ProviderName = "Select New Provider..." };
            CanSave = false;
        }

        /// <summary>
        /// Asks for confirmation first, and Cancel returns with nothing changed. After OK, the busy
        /// overlay shows while connectivity is checked and the request is sent. On success the
        /// overlay is hidden, the user is told, an analytics event is logged and the page navigates
        /// back.
        /// </summary>
        async Task SavePcpChangeAsync()
        {
            try
            {
                var confirmed = await DialogService.DisplayAlertAsync("Save", $"Change your {SelectedProviderType} to {SelectedPcp.ProviderName}?", "OK", "Cancel");
                if (confirmed)
                {
                    ToggleBusy(true);
                    await CheckConnectivityAsync();

                    // Member fields come from SelectedMember and provider fields from SelectedPcp.
                    // The provider type maps to "MP" for Primary Care Provider and "MG" otherwise.
                    // ToShortDateString formats the date using the current culture.
                    var changePcp = new PcpChangeCriteria
                    {
                        EmailAddress = AppStateService.SelectedMember.Email,
                        BookCode = SelectedPcp.BookCode,
                        NewProviderId = SelectedPcp.ProviderId,
                        NewProviderName = SelectedPcp.ProviderName,
                        CurrentProviderName = AppStateService.SelectedMember.PcpName,
                        MemberPCPType = SelectedProviderType == PCP_TYPE ? "MP" : "MG",
                        EffectiveDateTime = EffectiveDate.ToShortDateString(),
                        GroupId = AppStateService.SelectedMember.GroupId,
                        MemberFirstName = AppStateService.SelectedMember.MemberFirstName,
                        MemberLastName = AppStateService.SelectedMember.MemberLastName,
                        MemberNumber = AppStateService.SelectedMember.MemberNumber,
                        ReasonForChange = Reason
                    };
                    await _facetsDataService.ChangePcpAsync(changePcp);

                    ToggleBusy(false);
                    await DialogService.DisplayAlertAsync("Requst Submitted", "Your request has been submitted. Please allow up to 2 business days for your change to be processed.", "OK");

                    Analytics.TrackEvent("Pcp changed");

                    await NavigationService.GoBackAsync();
                }
            }
            catch (Exception ex)
            {
                // Any failure lands here, whether from the dialogs, the connectivity check or the
                // service call. ToggleBusy(false) runs after the error is handled, so the overlay
                // and popup are removed.
                await HandleExceptionAsync(ex, true);
                ToggleBusy(false);
            }
        }

        /// <summary>
        /// A null or empty search name returns at once and leaves the earlier results and window
        /// state as they were.
        /// </summary>
        async Task PcpSearchAsync()
        {
            try
            {
                if (string.IsNullOrEmpty(PcpSearchName))
                {
                    return;
                }
                IsBusy = true;
                // The window is hidden and the bound list emptied before the request, so old hits
                // aren't shown while loading.
                ShowPcpSearch = false;
                PcpSearchResults.Clear();

                var results = await _facetsDataService.PcpSearchAsync(PcpSearchName);

                // Hits are copied one by one into the existing bound collection. With none, the
                // list stays empty and saving is turned off, but the window still opens below.
                if (results.Count > 0)
                {
                    results.ForEach(pcp =>
                    {
                        PcpSearchResults.Add(pcp);
                    });
                }
                else
                {
                    CanSave = false;
                }

                IsBusy = false;
                ShowPcpSearch = true;
            }
            catch (Exception ex)
            {
                // On failure the busy flag, popup and search window are all closed.
                await HandleExceptionAsync(ex, true);
                ToggleBusy(false);
                ToggleSearchWindow(false);
            }
        }

        /// <summary>
        /// Takes the tapped PcpModel as the new SelectedPcp, enables saving and closes both the
        /// search window and the popup.
        /// </summary>
        void PcpSeleted(PcpModel pcp)
        {
            SelectedPcp = pcp;
            CanSave = true;
            ToggleSearchWindow(false);
        }

        /// <summary>
        /// Runs when the picker value changes. It refreshes CurrentProvider from the member's PCP
        /// name or OB/GYN name to match the chosen type, using fallback text when that name is
        /// empty.
        /// </summary>
        void ProviderTypeChanged()
        {
            if (SelectedProviderType == PCP_TYPE)
            {
                CurrentProvider = string.IsNullOrEmpty(AppStateService.SelectedMember.PcpName) ? "No Primary Provider Selected" : AppStateService.SelectedMember.PcpName;
            }
            else
            {
                CurrentProvider = string.IsNullOrEmpty(AppStateService.SelectedMember.ObgynName) ? "No OB/GYN Selected" : AppStateService.SelectedMember.ObgynName;
            }
        }

        /// <summary>
        /// Shows or hides the busy indicator and popup together. Passing false also hides a popup
        /// the search window may be using.
        /// </summary>
        void ToggleBusy(bool isVisible)
        {
            IsBusy = isVisible;
            ShowPopup = isVisible;
        }

        /// <summary>
        /// Opens or closes the search window and popup together. Passing false also hides a popup
        /// the busy state may be using.
        /// </summary>
        void ToggleSearchWindow(bool isVisible)
        {
            ShowPcpSearch = isVisible;
            ShowPopup = isVisible;
        }

        /// <summary>
        /// Prepares the web view service for the Find A Doctor page. Every path ends with IsBusy
        /// cleared in the finally block, including the early return after the browser opens.
        /// </summary>
        async Task ExecuteGoToFindDoctorCommand()
        {
            try
            {
                _webViewService.Title = "Find A Doctor";
                // Stored as a factory, so the URL is fetched by whatever calls GetUrlAsync, for
                // the member selected at that moment.
                _webViewService.GetUrlAsync = async () => await GetFindUrlAsync();
                // On Android the URL is fetched right away. If it contains either marker string,
                // it opens in the system browser and the web view page is skipped.
                if (Device.RuntimePlatform == Device.Android)
                {
                    IsBusy = true;
                    var url = await GetFindUrlAsync();
                    if (url.Contains("MyPELTENIX_UHS") || url.Contains("MyPELTENIX_ClarkCounty"))
                    {
                        await Browser.OpenAsync(url, BrowserLaunchMode.SystemPreferred);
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

        async Task<string> GetFindUrlAsync()
        {
            // Looks up the URL by the MemberCk of the member selected when this runs.
            return await _facetsDataService.GetFindDoctorUrl(AppStateService.SelectedMember.MemberCk);
        }
    }
}
