/*
 * Lists the selected member's prior authorizations and opens one in a details page. The
 * constructor starts the first load, and OnSelectedMemberChange reloads through the same
 * ExecuteGetPriorAuthsCommand. That command checks connectivity and dependent access, then refills
 * PriorAuthorizations through GetPriorAuthsAsync. Refresh reuses the same fetch under
 * IsRefreshing. A selection passes the whole PriorAuth object to PriorAuthDetailsPage.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class MyPriorAuthsPageViewModel : ViewModelBase
    {
        private IFacetsDataService _facetsDataService;

        private ObservableCollection<PriorAuth> _priorAuthorizations;
        public ObservableCollection<PriorAuth> PriorAuthorizations
        {
            get { return _priorAuthorizations; }
            set { SetProperty(ref _priorAuthorizations, value); }
        }

        private bool _isPriorAuthsListviewVisible;
        public bool IsPriorAuthsListviewVisible
        {
            get { return _isPriorAuthsListviewVisible; }
            set { SetProperty(ref _isPriorAuthsListviewVisible, value); }
        }

        #region Commands

        public DelegateCommand GetPriorAuthsCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<PriorAuth> SelectPriorAuthCommand { get; }

        #endregion
        public MyPriorAuthsPageViewModel(INavigationService navigationService,
                                         IPageDialogService dialogService,
                                         IAppStateService appStateService,
                                         IFacetsDataService facetsDataService)
                                         : base(navigationService, dialogService, appStateService)
        {
            Title = "Prior Authorizations";
            _facetsDataService = facetsDataService;
            PriorAuthorizations = new ObservableCollection<PriorAuth>();

            // Each command re-raises CanExecuteChanged whenever IsBusy or IsRefreshing changes.
            RefreshCommand = new DelegateCommand(ExecuteRefreshCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            GetPriorAuthsCommand = new DelegateCommand(ExecuteGetPriorAuthsCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            SelectPriorAuthCommand = new DelegateCommand<PriorAuth>(ExecuteSelectPriorAuthCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            OnSelectedMemberChange = ExecuteGetPriorAuthsCommand;

            // async void, so construction finishes before the data arrives.
            ExecuteGetPriorAuthsCommand();
        }

        async void ExecuteGetPriorAuthsCommand()
        {
            try
            {
                IsBusy = true;
                IsPriorAuthsListviewVisible = false;

                await CheckConnectivityAsync();

                // When access is refused, the list is neither loaded nor shown.
                var hasAccess = await VerifyAccessToDependentInfoAsync();
                if (hasAccess)
                {
                    await GetPriorAuthsAsync();

                    // No authorizations shows an alert and navigates back.
                    if (PriorAuthorizations == null || PriorAuthorizations.Count < 1)
                    {
                        await DialogService.DisplayAlertAsync("No Prior Authorizations", "No Prior Authorizations found at this time.", "OK");
                        await NavigationService.GoBackAsync();
                    }

                    IsPriorAuthsListviewVisible = true;
                }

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
        /// Reloads without the access check and without hiding the list. IsRefreshing resets on
        /// success and on failure.
        /// </summary>
        async void ExecuteRefreshCommand()
        {
            try
            {
                IsRefreshing = true;
                await CheckConnectivityAsync();
                await GetPriorAuthsAsync();
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, true);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        async System.Threading.Tasks.Task GetPriorAuthsAsync()
        {
            var priorAuths = await _facetsDataService.GetMemberPriorAuthsAsync();
            // The collection is cleared only after the service returns, so an exception from the
            // fetch keeps the earlier entries.
            PriorAuthorizations.Clear();
            foreach (var auth in priorAuths)
            {
                PriorAuthorizations.Add(auth);
            }
        }

        void ExecuteSelectPriorAuthCommand(PriorAuth priorAuth)
        {
            var navParams = new NavigationParameters();
            // The model object itself is passed under "PriorAuth", not just an id.
            navParams.Add("PriorAuth", priorAuth);
            Navigate("PriorAuthDetailsPage", navParams);
        }
    }
}
