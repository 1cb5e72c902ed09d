/*
 * Base class for the app's page view models, built on Prism's BindableBase and navigation
 * lifecycle interfaces. It holds the navigation, dialog and app-state services, the title, busy
 * and loading flags that pages bind to, and commands shared by every page. It also guards pages
 * that show medical data. When the selected member's ShowMedicalInfo is false, listed pages are
 * refused on navigation, and after a dependent switch the user is moved home if already on one.
 * Exceptions are shown as a generic alert and reported to App Center Crashes with the selected
 * member's number.
 */
namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    using Core;
    using Microsoft.AppCenter.Analytics;
    using Microsoft.AppCenter.Crashes;
    using Prism.AppModel;
    using Prism.Commands;
    using Prism.Mvvm;
    using Prism.Navigation;
    using Prism.Services;
    using Services;
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using System.Threading.Tasks;
    using Xamarin.Essentials;
    using Xamarin.Forms;

    public class ViewModelBase : BindableBase, INavigationAware, INavigatedAware, IInitialize, IPageLifecycleAware
    {
        protected IAppStateService AppStateService;
        protected INavigationService NavigationService;
        protected IPageDialogService DialogService;
        private string _title;
        private bool _isBusy;
        private bool _isRefreshing;
        private bool _isDoneLoading;
        private bool _showMedicalInfo;
        /// <summary>
        /// Subclasses set this to reload their own data after a dependent switch. It runs before
        /// the SelectedMemberChanged message is sent.
        /// </summary>
        protected Action OnSelectedMemberChange;
        /// <summary>
        /// Bare page names whose content needs ShowMedicalInfo. They are matched exactly and
        /// case-sensitively against a navigation target or against the last segment of the current
        /// path.
        /// </summary>
        private readonly List<string> _restrictedPages = new List<string>()
        {
            "InvoicesPage",
            "MyClaimsPage",
            "ReferralsPage",
            "MyPriorAuthsPage",
            "HealthRecordsPage",
            "AllergensPage",
            "ImmunizationsPage",
            "MedicationsPage",
            "ProblemsPage",
            "VitalsPage",
            "TestResultsPage",
            "PlanActivityHomePage",
            "ChangePcpPage",
        };
        /// <summary>
        /// Full navigation paths of the top-level pages. IsOnBasePage needs a whole-string match
        /// against one of them.
        /// </summary>
        private readonly List<string> _basePages = new List<string>()
        {
            "/MainPage/NavigationPage/HomePage",
            "/MainPage/NavigationPage/CareOptionsHomePage",
            "/MainPage/NavigationPage/MemberIdCardPage",
            "/MainPage/NavigationPage/PlanActivityHomePage",
            "/MainPage/NavigationPage/CoverageHomePage",
            "/MainPage/NavigationPage/HealthRecordsPage",
            "/MainPage/NavigationPage/HelpfulLinksPage",
        };

        public ViewModelBase(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService)
        {
            AppStateService = appStateService;
            NavigationService = navigationService;
            DialogService = dialogService;

            NavigateCommand = new DelegateCommand<string>(pageName => Navigate(pageName));
            ChangeDependentCommand = new DelegateCommand(ChangeDependent);
            CloseModalCommand = new DelegateCommand(ExecuteCloseModalCommand);
            NavigateToLoginPageCommand = new DelegateCommand(NavigateToLoginPage);

            // Defaults to false when no member is selected yet.
            ShowMedicalInfo = AppStateService.SelectedMember?.ShowMedicalInfo ?? false;
        }

        public string Title
        {
            get => _title;
            set => SetProperty(ref _title, value);
        }

        public bool IsBusy
        {
            get => _isBusy;
            set => SetProperty(ref _isBusy, value);
        }

        public bool IsRefreshing
        {
            get => _isRefreshing;
            set => SetProperty(ref _isRefreshing, value);
        }

        public bool IsDoneLoading
        {
            get => _isDoneLoading;
            set => SetProperty(ref _isDoneLoading, value);
        }

        /// <summary>
        /// True only when the selected profile lists two or more members.
        /// </summary>
        public bool HasMultipleDependents => AppStateService.SelectedProfile.MemberDetails.Count > 1;

        public bool ShowMedicalInfo
        {
            get => _showMedicalInfo;
            set => SetProperty(ref _showMedicalInfo, value);
        }

        public DelegateCommand<string> NavigateCommand { get; }
        public DelegateCommand ChangeDependentCommand { get; }
        public DelegateCommand CloseModalCommand { get; }
        public DelegateCommand NavigateToLoginPageCommand { get; }

        /// <summary>
        /// Both overloads are async void, so callers cannot await the navigation. For a restricted
        /// page, only the access alert is shown.
        /// </summary>
        protected async void Navigate(string pageName, bool useModal = false)
        {
            if (!await IsPageRestricted(pageName))
            {
                await NavigationService.NavigateAsync(pageName, animated: true, useModalNavigation: useModal);
            }
        }

        protected async void Navigate(string pageName, INavigationParameters parameters, bool useModal = false)
        {
            if (!await IsPageRestricted(pageName))
            {
                await NavigationService.NavigateAsync(pageName, parameters: parameters, animated: true, useModalNavigation: useModal);
            }
        }
        
        protected async void ChangeDependent()
        {
            try
            {
                var dependents = AppStateService.SelectedProfile.MemberDetails;
                // Lists members by name, and the returned name is the only link back to the chosen
                // member.
                var selectedMemberName = await DialogService.DisplayActionSheetAsync("Choose a dependent to view", "Cancel", null, dependents.Select(x => x.Name).ToArray());

                // Any answer other than the cancel text is looked up by name. With duplicate names
                // the first match wins, and no match gives an error alert plus an analytics event.
                if (selectedMemberName != "Cancel")
                {
                    var selectedMember = dependents.FirstOrDefault(x => x.Name == selectedMemberName);

                    if (selectedMember == null)
                    {
                        await DialogService.DisplayAlertAsync("Error", "We're having technical difficulties. Please try agian later.", "OK");
                        Analytics.TrackEvent("Cannot find selected member from the change member screen.", null);
                        return;
                    }

                    AppStateService.SelectedMember = selectedMember;
                    await RaiseSelectedMemberChangedEventAsync();
                }
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex);
            }
        }

        /// <summary>
        /// The flag is refreshed first, so the redirect check and any OnSelectedMemberChange
        /// handler see the new member's access.
        /// </summary>
        protected async Task RaiseSelectedMemberChangedEventAsync()
        {
            ShowMedicalInfo = AppStateService.SelectedMember.ShowMedicalInfo;
            // Cleared on every member change so a value held for the previous member is not
            // reused.
            AppStateService.EpmpEnabled = null;

            if (!ShowMedicalInfo)
            {
                await DialogService.DisplayAlertAsync("Warning", "Once a dependent turns 13, their data will not be accessible from your account.", "OK");

                var currentUri = new Uri(NavigationService.GetNavigationUriPath());
                // For a path ending in "/MyClaimsPage" the last segment is "MyClaimsPage". That
                // name is in the restricted list, so it triggers the move home.
                var currentPage = currentUri.Segments.Last();

                if (_restrictedPages.Contains(currentPage))
                {
                    await NavigationService.NavigateAsync("/MainPage/NavigationPage/HomePage");
                }
            }

            OnSelectedMemberChange?.Invoke();

            // Sent with this view model as sender, so subscribers elsewhere can refresh for the
            // new member.
            MessagingCenter.Send(this, "SelectedMemberChanged");
        }

        /// <summary>
        /// Only warns the user. The method returns no result, so callers carry on unless they check
        /// connectivity themselves.
        /// </summary>
        protected async Task CheckConnectivityAsync()
        {
            if (Connectivity.NetworkAccess != NetworkAccess.Internet)
            {
                await DialogService.DisplayAlertAsync("Offline", "Please check your internet connection and try again.", "OK");
            }
        }

        public async Task HandleExceptionAsync(System.Exception ex, bool showMessage = true)
        {
            // Exception types listed in AppConstants.ExceptionsToIgnore are compared by full name,
            // ignoring case. They are still reported but never shown to the user.
            if (AppConstants.ExceptionsToIgnore.Types.Contains(ex.GetType().FullName, StringComparer.OrdinalIgnoreCase))
            {
                LogAppCenterCrashReport(ex);
                return;
            }

            // With showMessage false, the error is reported without an alert.
            if (showMessage)
            {
                await DialogService.DisplayAlertAsync("Error", "We're having technical difficulties. Please try again later.", "OK");
            }

            LogAppCenterCrashReport(ex);
        }

        /// <summary>
        /// Uses the same filtering as above but shows the caller's title and message instead of the
        /// generic text.
        /// </summary>
        public async Task HandleExceptionAsync(System.Exception ex, string message, string title = "Error")
        {
            if (AppConstants.ExceptionsToIgnore.Types.Contains(ex.GetType().FullName, StringComparer.OrdinalIgnoreCase))
            {
                LogAppCenterCrashReport(ex);
                return;
            }

            await DialogService.DisplayAlertAsync(title, message, "OK");
            LogAppCenterCrashReport(ex);
        }

        public async Task ShowError(string message)
        {
            await DialogService.DisplayAlertAsync("Error", message, "OK");
        }

        private async void ExecuteCloseModalCommand()
        {
            await NavigationService.GoBackAsync(useModalNavigation: true, animated: true);
        }

        /// <summary>
        /// Returns the selected member's ShowMedicalInfo, and throws if no member is selected.
        /// </summary>
        public async Task<bool> VerifyAccessToDependentInfoAsync()
        {
            if (!AppStateService.SelectedMember.ShowMedicalInfo)
            {
                return false;
            }

            return true;
        }

        private async Task<bool> IsPageRestricted(string pageName)
        {
            // The member is checked only for listed pages, so other pages navigate even when no
            // member is selected. For example, "MyClaimsPage" is checked, but
            // "NavigationPage/MyClaimsPage" is not in the list and passes.
            if (_restrictedPages.Contains(pageName) && !AppStateService.SelectedMember.ShowMedicalInfo)
            {
                await DialogService.DisplayAlertAsync("Access Denied", "Once a dependent turns 13, their data will not be accessible from your account.", "OK");
                return true;
            }

            return false;
        }

        public bool IsOnBasePage()
        {
            var navPath = NavigationService.GetNavigationUriPath();

            if (_basePages.Contains(navPath))
            {
                return true;
            }

            return false;
        }

        public async Task GoBackAsync()
        {
            await NavigationService.GoBackAsync();
        }

        public bool IsOnLoginPage()
        {
            // Any path containing "LoginPage" counts, wherever it appears.
            return NavigationService.GetNavigationUriPath().Contains("LoginPage");
        }

        private void NavigateToLoginPage()
        {
            // The absolute path replaces the whole navigation stack with the login page.
            NavigationService.NavigateAsync("/LoginPage");
        }

        /// <summary>
        /// Empty lifecycle hooks, so subclasses override only the ones they need. Prism calls them
        /// as the page is created, navigated to and shown.
        /// </summary>
        public virtual void Initialize(INavigationParameters parameters)
        {
        }


        public virtual void OnNavigatedFrom(INavigationParameters parameters)
        {
        }


        public virtual void OnNavigatedTo(INavigationParameters parameters)
        {
        }

        public virtual void OnAppearing()
        {
        }

        public virtual void OnDisappearing()
        {
        }

        private void LogAppCenterCrashReport(Exception exception)
        {
            // Falls back to an empty string when there is no app state or selected member, so the
            // report is still sent.
            var errorData = new Dictionary<string, string>()
            {
                { "MemberNumber", AppStateService?.SelectedMember?.MemberNumber ?? string.Empty }
            };

            Crashes.TrackError(exception, errorData);
        }
    }
}
