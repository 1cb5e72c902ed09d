/*
 * Loads the selected member's vitals and groups them by DatePerformedDisplayField into observable
 * group collections for a grouped list. Loading runs from the constructor and whenever
 * OnSelectedMemberChange is invoked, after connectivity and dependent-access checks; an empty
 * result alerts and navigates back.
 */
using Prism.Commands;
using Prism.Navigation;
using Prism.Services;
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using DORVIBEX.Web.Mobile.TORVEREL.Core;
using DORVIBEX.Web.Mobile.TORVEREL.Models;
using DORVIBEX.Web.Mobile.TORVEREL.Services;

namespace DORVIBEX.Web.Mobile.TORVEREL.ViewModels
{
    public class VitalsPageViewModel : ViewModelBase
    {
        #region Services

        private IHealthRecordService _healthRecordService;

        #endregion

        #region Constructor

        public VitalsPageViewModel(INavigationService navigationService
            , IPageDialogService dialogService
            , IAppStateService appStateService
            , IHealthRecordService healthRecordService)
            : base(navigationService, dialogService, appStateService)
        {
            Title = "Vitals";

            _healthRecordService = healthRecordService;

            Vitals = new ObservableCollection<ObservableGroupCollection<string, VitalModel>>();

            GetVitalsCommand = new DelegateCommand(ExecuteGetVitalsCommand);

            OnSelectedMemberChange = () =>
            {
                ExecuteGetVitalsCommand();
            };

            ExecuteGetVitalsCommand();
        }

        #endregion

        #region Properties

        public ObservableCollection<ObservableGroupCollection<string, VitalModel>> Vitals { get; set; }

        #endregion

        #region Commands

        private async void ExecuteGetVitalsCommand()
        {
            // The flags are set before the try block, so they change even if the checks below
            // throw; the finally block still resets IsBusy.
            IsBusy = true;
            IsDoneLoading = false;

            try
            {
                await CheckConnectivityAsync();

                var canViewInfot = await VerifyAccessToDependentInfoAsync();
                if (canViewInfot == false)
                    return;
                else
                {
                    await GetVitals();

                    // Vitals counts groups, not readings, so it is zero only when the service
                    // returned no readings at all.
                    if (Vitals.Count == 0)
                    {
                        await DialogService.DisplayAlertAsync("No Vitals"
                                                        , "No Vitals found at this time."
                                                        , "OK");

                        await NavigationService.GoBackAsync();
                    }

                    IsDoneLoading = true;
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

        #endregion

        #region Methods

        private async Task GetVitals()
        {
            // Emptying the list first hides the previous member's vitals while the request is
            // awaited.
            Vitals.Clear();

            // The fixed second argument 0 is passed with the member's Mrn. GroupBy keeps the order
            // in which each key first appears: readings with display dates A, B, A give two
            // groups, A holding two readings, then B holding one. The grouping is deferred and
            // runs in the foreach below.
            var groups = (await _healthRecordService.GetVitalsAsync(AppStateService.SelectedMember.Mrn, 0))
                    .GroupBy(g => g.DatePerformedDisplayField)
                    .Select(s => new ObservableGroupCollection<string, VitalModel>(s));
            // Cleared again: a load that overlapped this one may have filled the list meanwhile.
            Vitals.Clear();

            foreach (var group in groups)
            {
                Vitals.Add(group);
            }
        }

        public DelegateCommand GetVitalsCommand { get; }

        #endregion
    }
}
