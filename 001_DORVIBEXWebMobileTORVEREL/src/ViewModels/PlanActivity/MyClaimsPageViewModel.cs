/*
 * Lists the selected member's claim history and opens a claim's details. The constructor starts
 * the first load, and OnSelectedMemberChange reloads through the same ExecuteGetClaimsCommand.
 * That command checks connectivity and dependent access, then refills MemberClaims through
 * GetMemberClaimsAsync. Pull-to-refresh reuses GetMemberClaimsAsync under IsRefreshing instead of
 * IsBusy. Selecting a claim passes its ClaimId to ClaimsDetailPage.
 */
using Prism.Commands;
using Prism.Common;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class MyClaimsPageViewModel : ViewModelBase
    {
        private IFacetsDataService _facetsDataService;

        private ObservableCollection<MemberClaim> _memberClaims;
        public ObservableCollection<MemberClaim> MemberClaims
        {
            get { return _memberClaims; }
            set { SetProperty(ref _memberClaims, value); }
        }

        private bool _isClaimsListViewVisible;
        public bool IsClaimsListViewVisible
        {
            get { return _isClaimsListViewVisible; }
            set { SetProperty(ref _isClaimsListViewVisible, value); }
        }

        #region Commands

        public DelegateCommand GetMemberClaimsCommand { get; }
        public DelegateCommand RefreshCommand { get; }
        public DelegateCommand<MemberClaim> ClaimSelectedCommand { get; }

        #endregion

        public MyClaimsPageViewModel(INavigationService navigationService,
                                     IPageDialogService dialogService,
                                     IFacetsDataService facetsDataService,
                                     IAppStateService appStateService)
                                     : base(navigationService, dialogService, appStateService)
        {
            Title = "Claim History";
            _facetsDataService = facetsDataService;
            MemberClaims = new ObservableCollection<MemberClaim>();

            // ObservesProperty re-raises CanExecuteChanged on each command whenever IsBusy or
            // IsRefreshing changes.
            GetMemberClaimsCommand = new DelegateCommand(ExecuteGetClaimsCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            RefreshCommand = new DelegateCommand(ExecuteRefreshCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            ClaimSelectedCommand = new DelegateCommand<MemberClaim>(ExecuteClaimSelectedCommand).ObservesProperty(() => IsBusy).ObservesProperty(() => IsRefreshing);
            OnSelectedMemberChange = ExecuteGetClaimsCommand;

            // async void, so the constructor returns before the claims arrive.
            ExecuteGetClaimsCommand();
        }

        async void ExecuteGetClaimsCommand()
        {
            try
            {
                IsBusy = true;
                IsClaimsListViewVisible = false;

                await CheckConnectivityAsync();

                // When access is refused, nothing is loaded and the list stays hidden.
                var hasAccess = await VerifyAccessToDependentInfoAsync();
                if (hasAccess)
                {
                    await GetMemberClaimsAsync();

                    // An empty result shows an alert and navigates back.
                    if (MemberClaims == null || MemberClaims.Count < 1)
                    {
                        await DialogService.DisplayAlertAsync("No Claims", "No Claims found at this time.", "OK");
                        await NavigationService.GoBackAsync();
                    }

                    IsClaimsListViewVisible = true;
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
        /// Reloads without hiding the list or checking dependent access. IsRefreshing is cleared
        /// whether the load succeeds or fails.
        /// </summary>
        async void ExecuteRefreshCommand()
        {
            try
            {
                IsRefreshing = true;
                await CheckConnectivityAsync();
                await GetMemberClaimsAsync();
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

        void ExecuteClaimSelectedCommand(MemberClaim memberClaim)
        {
            var navParams = new NavigationParameters();
            // The "ClaimId" key is the one ClaimsDetailPageViewModel.Initialize reads.
            navParams.Add("ClaimId", memberClaim.ClaimId);
            Navigate("ClaimsDetailPage", navParams);
        }

        async System.Threading.Tasks.Task GetMemberClaimsAsync()
        {
            var claims = await _facetsDataService.GetMemberClaimsAsync();
            // Clearing happens only after the fetch returns, so the old list stays shown during
            // the request. A failed fetch leaves it unchanged.
            MemberClaims.Clear();
            foreach (var claim in claims)
            {
                MemberClaims.Add(claim);
            }
        }
    }
}
