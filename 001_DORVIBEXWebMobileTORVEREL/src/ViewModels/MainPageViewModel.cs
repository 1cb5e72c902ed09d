/*
 * Backs the app's main shell: it builds the hamburger menu from profile and member flags, records
 * analytics events for menu, profile and chat actions, and opens the profile and secure chat pages
 * modally. It listens on MessagingCenter for member changes, which rebuild the menu and re-run the
 * EPMP check, and for health authorization changes, which rebuild only the menu. The EPMP check
 * fetches eligibility and alerts, stores both in app state, and may prompt the user to review
 * their profile. Feature flags are read once in the constructor and reused by the chat and EPMP
 * logic.
 */
using Prism.Commands;
using Prism.Mvvm;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using Xamarin.Essentials;
using Xamarin.Forms;
using MenuItem = DORVIBEX.Web.Mobile.TORVEREL.Models.MenuItem;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class MainPageViewModel : ViewModelBase
    {
        private readonly IAppStateService _appStateService;
        private readonly IEpmpService _epmpService;
        private readonly Features _features;
        private MenuItem _selectedItem;
        private MemberDetails _selectedMember;
        private IEnumerable<EpmpAlert> _epmpAlerts;

        public ObservableCollection<MenuItem> MenuItems { get; set; } = new ObservableCollection<MenuItem>();

        public MainPageViewModel(INavigationService navigationService, IPageDialogService dialogService, 
            IAppStateService appStateService, IFeaturesManager featuresManager, IEpmpService epmpService)
            : base(navigationService, dialogService, appStateService)
        {
            _appStateService = appStateService;
            _epmpService = epmpService;

            NavigateProfileCommand = new DelegateCommand(OpenProfile);
            // The secure chat command cannot execute when the MobileChat feature value is
            // "Disabled"; _features is read only once, so that state stays fixed for the view
            // model's life.
            NavigateSecureChatCommand = new DelegateCommand(OpenSecureChat, CanExecuteSecureChat);
            MenuItemSelectedCommand = new DelegateCommand<MenuItem>(MenuItemSelected);
            NavigateToPcpCommand = new DelegateCommand(async () => await NavigateToChangePcpAsync());
            // _features must be set before Initialize because InitEpmp reads it; SelectedItem is
            // set afterwards because First needs the filled menu, which always holds at least the
            // Home item.
            _features = featuresManager.GetFeatures();
            Initialize();
            SelectedItem = MenuItems.First();
            SelectedMember = AppStateService.SelectedMember;

            // Subscriptions are made with this view model as the subscriber and are never removed.
            MessagingCenter.Subscribe<ViewModelBase>(this, "SelectedMemberChanged", (vmBase) =>
            {
                HandleMemberChange();
            });

            MessagingCenter.Subscribe<IFacetsDataService>(this, "HealthAuthorizationChanged", (facetsService) =>
            {
                InitMenuItems();
            });
        }

        public MemberDetails SelectedMember 
        { 
            get { return _selectedMember; } 
            set { SetProperty(ref _selectedMember, value); }
        }

        public MenuItem SelectedItem
        {
            get { return _selectedItem; }
            set { SetProperty(ref _selectedItem, value); }
        }

        public DelegateCommand NavigateProfileCommand { get; }

        public DelegateCommand NavigateSecureChatCommand { get; }

        public DelegateCommand<MenuItem> MenuItemSelectedCommand { get; }

        public DelegateCommand NavigateToPcpCommand { get; }

        /// <summary>
        /// The analytics event records the target page name before navigating, and the page is
        /// wrapped in a NavigationPage segment.
        /// </summary>
        private void MenuItemSelected(MenuItem item)
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Hamburger menu item clicked", new Dictionary<string, string>
            {
                {"Page", item.PageName }
            });

            Navigate("NavigationPage/" + item.PageName);
        }

        /// <summary>
        /// Opens profile settings modally; InitEpmp also calls this when the user accepts the
        /// contact information prompt.
        /// </summary>
        private async void OpenProfile()
        {
            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Open profile icon clicked");

            await NavigationService.NavigateAsync("NavigationPage/MyProfileSettingsPage", null, useModalNavigation: true);
        }

        private async void OpenSecureChat()
        {
            // "HighVolume" still lets the command run, but it shows an unavailable notice and
            // returns without tracking the click or navigating.
            if (_features.MobileChat == "HighVolume")
            {
                await DialogService.DisplayAlertAsync("Chat is currently unavailable.", "We’re experiencing a high volume of chat requests.\r\n\r\nPlease try again later or call Member Services at the number on your health plan ID card.", "OK");
                return;
            }

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Secure chat icon clicked");

            await NavigationService.NavigateAsync("NavigationPage/SecureChatPage", null, useModalNavigation: true);
        }

        /// <summary>
        /// Runs for every SelectedMemberChanged message. Re-running Initialize rebuilds the menu
        /// for the new member's flags, but InitEpmp returns early once app state's EpmpEnabled has
        /// a value, so it does not fetch again for the new member.
        /// </summary>
        private void HandleMemberChange()
        {
            SelectedMember = AppStateService.SelectedMember;
            Initialize();

            Microsoft.AppCenter.Analytics.Analytics.TrackEvent("Member changed");
        }

        private bool CanExecuteSecureChat()
        {
            return _features.MobileChat != "Disabled";
        }

        private async Task NavigateToChangePcpAsync()
        {
            // Navigates through PlanActivityHomePage so that ChangePcpPage opens with that page
            // beneath it in the stack.
            await NavigationService.NavigateAsync("NavigationPage/PlanActivityHomePage/ChangePcpPage");
        }

        public void Initialize()
        {
            InitMenuItems();
            InitEpmp();
        }

        /// <summary>
        /// Clearing first makes each call a full rebuild rather than an append, which matters
        /// because it runs on construction, on member change and on health authorization change.
        /// Order values are fixed per item, so skipped items leave gaps: a profile without billing
        /// and a member without medical info give 1, 2, 3, 6, 8, 9.
        /// </summary>
        private void InitMenuItems()
        {
            MenuItems.Clear();

            MenuItems.Add(new MenuItem("Home", "HomePage")
            { 
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.account_summary.svg",
                Order = 1
            });

            MenuItems.Add(new MenuItem("Care Options", "CareOptionsHomePage")
            {
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.care_options.svg",
                Order = 2
            });

            MenuItems.Add(new MenuItem("Health Plan ID Card", "MemberIdCardPage")
            { 
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.health_plan_id_card.svg",
                Order = 3
            });

            if (AppStateService.SelectedProfile.CanViewBilling)
            {
                MenuItems.Add(new MenuItem("Billing and Payments", "BillingAndPaymentsHomePage")
                {
                    SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.billing_and_payments.svg",
                    Order = 4
                });
            }

            if (AppStateService.SelectedMember.ShowMedicalInfo)
            {
                MenuItems.Add(new MenuItem("Plan Activity", "PlanActivityHomePage")
                {
                    SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.plan_activity.svg",
                    Order = 5
                });
            }

            MenuItems.Add(new MenuItem("Coverage", "CoverageHomePage")
            {
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.coverage.svg",
                Order = 6
            });

            // Needs both flags, so ShowMedicalInfo being false removes this item together with
            // Plan Activity.
            if (AppStateService.SelectedMember.ShowMedicalInfo && AppStateService.SelectedMember.ShowHealthRecords)
            {
                MenuItems.Add(new MenuItem("Health Records", "HealthRecordsPage")
                {
                    SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.plan_document.svg",
                    Order = 7
                });
            }

            MenuItems.Add(new MenuItem("Helpful Links", "HelpfulLinksPage")
            {
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.instructions.svg",
                Order = 8
            });

            MenuItems.Add(new MenuItem("Contact Us", "ContactUsPage")
            {
                SvgSource = "resource://DORVIBEX.Web.Mobile.TORVEREL.SvgImages.contact_us.svg",
                Order = 9
            });
        }

        /// <summary>
        /// Runs as async void, so Initialize returns before the fetch finishes, and errors are
        /// handled in the catch below. The method is skipped when the Epmp feature is off or app
        /// state already holds an eligibility result.
        /// </summary>
        private async void InitEpmp()
        {
            try
            {
                if (_features.Epmp == false) return;
                if(_appStateService.EpmpEnabled.HasValue) return;

                // Both calls run on the thread pool and are awaited together, so the UI thread is
                // not blocked while they run. Each lambda writes its result into app state as a
                // side effect.
                var isEligibleTask = Task.Run(async () =>
                {
                    return _appStateService.EpmpEnabled = await _epmpService.IsEpmpEligible(_appStateService.SelectedMember);
                    
                });

                var alertsTask = Task.Run(async () =>
                {
                    return _appStateService.EpmpAlerts = await _epmpService.EpmpAlerts(_appStateService.SelectedMember);
                });

                await Task.WhenAll(isEligibleTask, alertsTask);

                // The prompt is gated by app state's ShowEpmpAlertAction and marshalled to the
                // main thread because it shows a dialog.
                if (_appStateService.ShowEpmpAlertAction)
                {
                    MainThread.InvokeOnMainThreadAsync(async () =>
                    {
                        // The dialog appears only when at least one alert came back. The flag is
                        // cleared either way, so a later run of this method skips the prompt while
                        // the flag stays false.
                        if (_appStateService.EpmpAlerts.Any())
                        {
                            var response = await DialogService.DisplayAlertAsync("Information Needed", "Important! Please review your contact information and communication preferences.", "OK", "Cancel");

                            if (response)
                            {
                                OpenProfile();
                            }

                        }
                        _appStateService.ShowEpmpAlertAction = false;
                    });
                }
            }
            catch (Exception ex)
            {
                // Any failure of either call marks EPMP as disabled. That stops later retries,
                // because of the HasValue check above.
                _appStateService.EpmpEnabled = false;
                HandleExceptionAsync(ex, false);
            }
        }
    }
}
