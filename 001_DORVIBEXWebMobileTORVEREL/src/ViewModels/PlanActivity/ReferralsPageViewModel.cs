/*
 * Lists referrals for the selected member from the AR data service. A full load runs at
 * construction and again whenever the selected member changes. Pull-to-refresh reloads through the
 * same fetch but skips the dependent-access check and the empty-list handling. Referrals is one
 * collection that GetReferralsAsync clears and refills, so the bound list updates in place.
 */
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;
using DORVIBEX.Web.Mobile.TORVEREL.ViewModels;
using Prism.Commands;
using Prism.Navigation;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels.PlanActivity
{
    public class ReferralsPageViewModel : ViewModelBase
    {
        private readonly IArDataService _arDataService;
        public ReferralsPageViewModel(INavigationService navigationService, IPageDialogService dialogService, IAppStateService appStateService, IArDataService arDataService)
        : base(navigationService, dialogService, appStateService)
        {
            _arDataService = arDataService;

            Title = "Referrals";

            GetReferralsCommand = new DelegateCommand(ExecuteGetReferralsCommand);
            RefreshCommand = new DelegateCommand(ExecuteRefreshCommand);

            Referrals = new ObservableCollection<Referral>();

            // Switching the selected member reruns the full load, including the access check.
            this.OnSelectedMemberChange = ExecuteGetReferralsCommand;

            ExecuteGetReferralsCommand();
        }

        private ObservableCollection<Referral> _referrals;
        public ObservableCollection<Referral> Referrals
        {
            get => _referrals;
            set => SetProperty(ref _referrals, value);
        }

        private bool _isReferralsListViewVisable;
        public bool IsReferralsListViewVisable
        {
            get => _isReferralsListViewVisable;
            set => SetProperty(ref _isReferralsListViewVisable, value);
        }

        public DelegateCommand GetReferralsCommand { get; }
        public DelegateCommand RefreshCommand { get; }

        /// <summary>
        /// Uses IsRefreshing instead of IsBusy and skips VerifyAccessToDependentInfoAsync,
        /// reloading the list directly.
        /// </summary>
        private async void ExecuteRefreshCommand()
        {
            IsRefreshing = true;

            await CheckConnectivityAsync();

            try
            {
                await GetReferralsAsync();
            }
            catch (Exception ex)
            {
                await HandleExceptionAsync(ex, showMessage: true);
            }
            finally
            {
                IsRefreshing = false;
            }
        }

        public async void ExecuteGetReferralsCommand()
        {
            try
            {
                IsBusy = true;
                // The list stays hidden during loading and is shown only after access is granted.
                // Without access it remains hidden.
                IsReferralsListViewVisable = false;

                await CheckConnectivityAsync();

                var hasAccess = await VerifyAccessToDependentInfoAsync();

                if (hasAccess)
                {
                    await GetReferralsAsync();

                    // An empty result shows an alert and starts navigating back to the previous
                    // page.
                    if (Referrals == null || Referrals.Count < 1)
                    {
                        await DialogService.DisplayAlertAsync("No Referrals", "No Referrals found at this time.", "OK");
                        await NavigationService.GoBackAsync();
                    }

                    IsReferralsListViewVisable = true;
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
        /// Fetches first and clears afterwards, so if the fetch throws, the previously shown
        /// referrals remain in the list.
        /// </summary>
        public async Task GetReferralsAsync()
        {
            var referrals = await _arDataService.GetReferralsAsync(AppStateService.SelectedMember.MemberNumber);

            Referrals.Clear();

            foreach(var referral in referrals)
            {
                Referrals.Add(referral);
            }
        }
    }
}
